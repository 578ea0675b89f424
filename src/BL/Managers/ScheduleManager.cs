/*
 * Serves stored schedules, skipping rows marked deleted and sorting by ServerId descending. It
 * puts a day label on the first schedule of each calendar date. Single lookup, save and delete
 * pass straight to MadrastiRepository.
 */
using MelvoRo.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoRo.BL.Managers
{
    public static class ScheduleManager
    {
        public static Schedule GetSchedule(int id)
        {
            return MadrastiRepository.GetSchedule(id);
        }

        public static IList<Schedule> GetSchedules()
        {
            var list = new List<Schedule>(MadrastiRepository.GetSchedules()).Where(xx => !xx.IsDeleted).OrderByDescending(xx => xx.ServerId).ToList();

            //TAG process
            for (int i = 0; i < list.Count; i++)
            {
                // Take schedules dated D2, D1, D1 with ServerIds 9, 8 and 7. Schedule 9 is tagged
                // for D2 and schedule 8 for D1. Schedule 7 has CreatedAt set to DateTime.MinValue
                // because it shares schedule 8's date, so it gets no label.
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




            // Returns a new list in the same order. The Tag values and cleared CreatedAt values
            // are not saved here.
            return list.OrderByDescending(xx => xx.ServerId).ToList();
        }


        public static int SaveSchedule(Schedule item)
        {
            return MadrastiRepository.SaveSchedule(item);
        }


        public static int DeleteSchedule(int id)
        {
            return MadrastiRepository.DeleteSchedule(id);
        }

        /// <summary>
        /// Labels are relative to DateTime.Today: Today, Yesterday, or else the long date string in
        /// the current culture.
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
