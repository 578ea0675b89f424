/*
 * Serves homework for one class from the repository, newest ServerId first, and labels only the
 * first item of each calendar date. Save, delete and single lookup pass straight to
 * MadrastiRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvoRo.DAL;

namespace MelvoRo.BL.Managers
{
    public static class HomeWorkManager
    {

        static HomeWorkManager()
        {
        }

        public static Homework GetHomework(int id)
        {
            return MadrastiRepository.GetHomework(id);
        }
        
        public static IList<Homework> GetHomeworks(int classId)
        {
            // The repository returns every homework row, so filtering by classId happens here in
            // memory.
            var list = new List<Homework>(MadrastiRepository.GetHomeworks()).FindAll(x => x.ClassroomId == classId).OrderByDescending(xx => xx.ServerId).ToList();

            //TAG process
            for (int i = 0; i < list.Count; i++)
            {
                // Each item is compared with the one before it. Every later item on the same date
                // as list[i-1] gets its CreatedAt cleared to DateTime.MinValue and its Tag left as
                // it was, while the earlier one keeps its date and gets a label. For dates D1, D1,
                // D2 in that order, item 0 is tagged D1, item 1 is cleared, and item 2 is tagged
                // D2. These changes stay on the returned objects unless something saves them.
                if (i > 0 && list[i].CreatedAt != DateTime.MinValue)
                {
                    for (int j = i; j < list.Count; j++)
                    {
                        if (list[j].CreatedAt.Date == list[i - 1].CreatedAt.Date)
                        {
                            list[j].CreatedAt = DateTime.MinValue;
                            list[i - 1].Tag = SetTag(list[i - 1].CreatedAt);

                        }
                        else if (list[i - 1].CreatedAt != DateTime.MinValue)
                        {
                            list[i - 1].Tag = SetTag(list[i - 1].CreatedAt);
                        }
                    }
                }
                if (list[i].CreatedAt != DateTime.MinValue)
                {
                    list[i].Tag = SetTag(list[i].CreatedAt);
                }
            }




            return list.OrderByDescending(xx => xx.ServerId).ToList();
        }



        public static int SaveHomework(Homework item)
        {
            return MadrastiRepository.SaveHomework(item);
        }


        public static int DeleteHomework(int id)
        {
            return MadrastiRepository.DeleteHomework(id);
        }


        /// <summary>
        /// Today and Yesterday follow the device's local date; older dates use the current
        /// culture's long date format.
        /// </summary>
        private static string SetTag(DateTime createdAt)
        {
            if (createdAt.Date == DateTime.Today.Date)
                return "Today";
            else if (createdAt.Date == DateTime.Today.AddDays(-1).Date)
                return "Yesterday";
            else
                return createdAt.ToLongDateString();
        }
    }
}
