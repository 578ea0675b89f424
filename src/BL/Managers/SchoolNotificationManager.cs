/*
 * Serves stored notifications, hiding those marked deleted and ordering by ServerId descending. It
 * gives the first notification of each calendar date a day label. Save, delete and single lookup
 * go straight to MadrastiRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvoRo.DAL;

namespace MelvoRo.BL.Managers
{
    public static class SchoolNotificationManager
    {
        static SchoolNotificationManager()
        {
        }

        public static SchoolNotification GetSchoolNotification(int id)
        {
            return MadrastiRepository.GetSchoolNotification(id);
        }
        public static IList<SchoolNotification> GetSchoolNotifications()
        {
            // An empty table gives an empty list and the tagging loop does nothing. A single
            // notification is tagged only by the check after the inner loop.
            var list = new List<SchoolNotification>(MadrastiRepository.GetSchoolNotifications()).Where(xx => !xx.IsDeleted).OrderByDescending(xx => xx.ServerId).ToList();

            //TAG process
            for (int i = 0; i < list.Count; i++)
            {
                // Comparison starts at index 1 because each item is checked against list[i-1]. A
                // predecessor already cleared to DateTime.MinValue does not share a date with a
                // real entry, so it is not labelled again.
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




            // Callers get objects whose CreatedAt may now be DateTime.MinValue, so after this call
            // that field cannot be read as the creation time.
            return list.OrderByDescending(xx => xx.ServerId).ToList();
        }

        public static int SaveSchoolNotification(SchoolNotification item)
        {
            return MadrastiRepository.SaveSchoolNotification(item);
        }


        public static int DeleteSchoolNotification(int id)
        {
            return MadrastiRepository.DeleteSchoolNotification(id);
        }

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
