/*
 * Routes get, list, save and delete calls for each entity type to one GalnotroDatabase held in the
 * static field me. The static constructor builds that instance, and its constructor resolves the
 * file path and opens the database, so the file and tables exist before any call runs. If opening
 * fails, the first access throws TypeInitializationException and the type stays unusable for the
 * life of the process. Lookups by local ID return null when no row matches, while GetByServerId
 * throws.
 */
using System;
using System.Collections.Generic;
using MelvoRo.BL;
using MelvoRo.DL;

namespace MelvoRo.DAL
{
    /// <summary>
    /// Static facade over a single GalnotroDatabase, opened once by the static constructor on first
    /// use of any member.
    /// </summary>
    public class MadrastiRepository
    {
        /// <summary>
        /// Instance field reached only through me, so every static member shares this one
        /// connection.
        /// </summary>
        GalnotroDatabase db;

        protected static string dbLocation;
        protected static MadrastiRepository me;

        static MadrastiRepository()
        {
            me = new MadrastiRepository();
        }

        /// <summary>
        /// Protected, so only the static constructor or a subclass can create an instance. It also
        /// records the resolved path in the static dbLocation.
        /// </summary>
        protected MadrastiRepository()
        {

            dbLocation = DatabaseFilePath;

            db = new GalnotroDatabase(dbLocation);

        }

        /// <summary>
        /// Computed on each read by combining the personal folder with Constants.dbName.
        /// </summary>
        public static string DatabaseFilePath
        {
            get
            {
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Documents folder
                return System.IO.Path.Combine(documentsPath, Constants.dbName);
            }
        }



        public static Homework GetHomework(int id)
        {
            return me.db.GetItem<Homework>(id);
        }

        public static IEnumerable<Homework> GetHomeworks()
        {
            return me.db.GetItems<Homework>();
        }

        /// <summary>
        /// Updates when item.ID is non-zero and returns that ID; otherwise it inserts and returns
        /// Insert's result, as done in GalnotroDatabase.SaveItem.
        /// </summary>
        public static int SaveHomework(Homework item)
        {
            return me.db.SaveItem<Homework>(item);
        }


        public static int DeleteHomework(int id)
        {
            return me.db.DeleteItem<Homework>(id);
        }

        /// ---------------------------------------------------------

        public static SchoolNotification GetSchoolNotification(int id)
        {
            return me.db.GetItem<SchoolNotification>(id);
        }

        public static IEnumerable<SchoolNotification> GetSchoolNotifications()
        {
            return me.db.GetItems<SchoolNotification>();
        }

        public static int SaveSchoolNotification(SchoolNotification item)
        {
            return me.db.SaveItem<SchoolNotification>(item);
        }


        public static int DeleteSchoolNotification(int id)
        {
            return me.db.DeleteItem<SchoolNotification>(id);
        }

        /// -------------------------------------------------------

        public static SchoolActivity GetSchoolActivity(int id)
        {
            return me.db.GetItem<SchoolActivity>(id);
        }

        public static IEnumerable<SchoolActivity> GetSchoolActivities()
        {
            return me.db.GetItems<SchoolActivity>();
        }


        public static int SaveSchoolActivity(SchoolActivity item)
        {
            return me.db.SaveItem<SchoolActivity>(item);
        }


        public static int DeleteSchoolActivity(int id)
        {
            return me.db.DeleteItem<SchoolActivity>(id);
        }

        /// <summary>
        /// fieldName must name a mapped property of SchoolActivity. A null or unknown name gives an
        /// empty result instead of an error.
        /// </summary>
        public static IEnumerable<SchoolActivity> GetActivityByField(string fieldName, string queryValue)
        {
            return me.db.GetActivityByField<SchoolActivity>(fieldName, queryValue);
        }

        /// -------------------------------------------------------

        public static IEnumerable<ClassRoom> GetClassRooms()
        {
            return me.db.GetItems<ClassRoom>();
        }

        public static int SaveClassRoom(ClassRoom item)
        {
            return me.db.SaveItem<ClassRoom>(item);
        }


        public static int DeleteClassRoom(int id)
        {
            return me.db.DeleteItem<ClassRoom>(id);
        }


        /// <summary>
        /// Throws InvalidOperationException when no classroom has this ServerId, unlike the ID
        /// lookups, which return null.
        /// </summary>
        public static ClassRoom GetByServerId(int serverId)
        {
            return me.db.GetItemByServerId<ClassRoom>(serverId);
        }



        public static Schedule GetSchedule(int id)
        {
            return me.db.GetItem<Schedule>(id);
        }

        public static IEnumerable<Schedule> GetSchedules()
        {
            return me.db.GetItems<Schedule>();
        }

        public static int SaveSchedule(Schedule item)
        {
            return me.db.SaveItem<Schedule>(item);
        }


        public static int DeleteSchedule(int id)
        {
            return me.db.DeleteItem<Schedule>(id);
        }
    }
}
