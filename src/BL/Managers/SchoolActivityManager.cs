/*
 * Serves stored school activities, hiding those marked deleted and ordering by ServerId
 * descending. It marks the first activity of each calendar date with a day label. FeedsManager
 * reads this list to match service data against local rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvoRo.DAL;

namespace MelvoRo.BL.Managers
{
    public static partial class SchoolActivityManager
    {
        static SchoolActivityManager()
        {
        }
        public static SchoolActivity GetSchoolActivity(int id)
        {
            return MadrastiRepository.GetSchoolActivity(id);
        }

        public static IList<SchoolActivity> GetSchoolActivities()
        {
            // Deleted rows are filtered out before tagging, so they get no labels and do not
            // affect which activity counts as first on a date.
            var list = new List<SchoolActivity>(MadrastiRepository.GetSchoolActivities()).Where(xx => !xx.IsDeleted).OrderByDescending(xx => xx.ServerId).ToList();

            //TAG process
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0 && list[i].CreatedAt != DateTime.MinValue)
                {
                    for (int j = i; j < list.Count; j++)
                    {
                        // Matching is against list[i-1] for every later item, not only neighbours.
                        // For dates D1, D2, D1, the third activity is cleared to DateTime.MinValue
                        // because it shares the first one's date, even with a different day
                        // between them.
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

        public static int SaveSchoolActivity(SchoolActivity item)
        {
            return MadrastiRepository.SaveSchoolActivity(item);
        }


        public static int DeleteSchoolActivity(int id)
        {
            return MadrastiRepository.DeleteSchoolActivity(id);
        }


        /// <summary>
        /// Returns Today, Yesterday, or the culture's long date, measured against the device's
        /// current date.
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
