/*
 * Reads the school activities whose ServerId field equals the given number, passed to
 * MadrastiRepository.GetActivityByField as decimal text, and copies them into a new list.
 */
using MelvoRo.BL.Contracts;
using MelvoRo.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoRo.BL.Managers
{
    public static partial class SchoolActivityManager
    {
        public static IList<SchoolActivity> GetSchoolActivityByServerId(int serverId)
        {
            return new List<SchoolActivity>(MadrastiRepository.GetActivityByField("ServerId", serverId.ToString()));
        }
    }
}
