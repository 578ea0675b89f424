using MelvoRo.BL.Contracts;
using MelvoRo.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoRo.BL.Managers
{
    /// <summary>
    /// Business-layer wrapper over MadrastiRepository for activities; adds date grouping tags on
    /// read.
    /// </summary>
    public static class SchoolActivityManager
    {
        public static SchoolActivity GetSchoolActivity(int id)
        {
            return MadrastiRepository.GetSchoolActivity(id);
        }
        /// <summary>
        /// Returns non-deleted activities newest first, where only the first item of each calendar
        /// day keeps its CreatedAt and a Tag.
        /// </summary>
        public static IList<SchoolActivity> GetSchoolActivities()
        {
            var result = new List<SchoolActivity>(MadrastiRepository.GetSchoolActivities())
                                                 .Where(xx => xx.IsDeleted == false)
                                                    .OrderByDescending(xx => xx.ServerId)
                                                        .ToList();
            // Later items sharing a day with an earlier kept item get CreatedAt set to
            // DateTime.MinValue, which marks them as not heading a day group. For days D1, D1, D2
            // the result is D1 tagged, MinValue, D2 tagged.
            for (int i = 0; i < result.Count; i++)
            {
                if (i > 0 && result[i].CreatedAt != DateTime.MinValue)
                {
                    for (int j = i; j < result.Count; j++)
                    {
                        if (result[j].CreatedAt.Date == result[i - 1].CreatedAt.Date)
                        {
                            // This change is made on the objects the repository returned, so a
                            // caller that saves them back would store MinValue.
                            result[j].CreatedAt = DateTime.MinValue;
                            result[i - 1].Tag = SetTag(result[i - 1].CreatedAt);
                        }
                        else if (result[i - 1].CreatedAt != DateTime.MinValue)
                        {
                            result[i - 1].Tag = SetTag(result[i - 1].CreatedAt);
                        }
                    }
                }
                else if (result[i].CreatedAt != DateTime.MinValue)
                {
                    result[i].Tag = SetTag(result[i].CreatedAt);
                }
            }
            // The list is already in this order; sorting again leaves it unchanged.
            return result.OrderByDescending(xx => xx.ServerId).ToList();
        }


        public static int SaveSchoolActivity(SchoolActivity item)
        {
            return MadrastiRepository.SaveSchoolActivity(item);
        }
        public static int DeleteSchoolActivity(int id)
        {
            return MadrastiRepository.DeleteSchoolActivity(id);
        }
        public static IList<SchoolActivity> GetSchoolActivityByServerId(int serverId)
        {
            return new List<SchoolActivity>(MadrastiRepository.GetActivityByField("ActivityServerId", serverId.ToString()));
        }

        /// <summary>
        /// Today and Yesterday follow the device clock and culture; older dates use the long date
        /// format of the current culture.
        /// </summary>
        private static string SetTag(DateTime createdAt)
        {
            if (createdAt.Date == DateTime.Today.Date)
                return "Today";
            if (createdAt.Date == DateTime.Today.AddDays(-1).Date)
                return "Yesterday";
            return createdAt.ToLongDateString();
        }
    }
}
