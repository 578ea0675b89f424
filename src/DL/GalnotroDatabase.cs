/*
 * SQLite connection subclass that creates the five entity tables on opening and offers generic
 * get, list, save and delete over IBusinessEntity types. Each call is serialized by one static
 * lock.
 */
using System.Collections.Generic;
using System.Linq;
using MelvoRo.BL;
using SQLite;
using MelvoRo.BL.Contracts;

namespace MelvoRo.DL
{
    public class GalnotroDatabase : SQLiteConnection
    {
        static object locker = new object();

        /// <summary>
        /// The true argument makes SQLite-net store DateTime values as ticks.
        /// </summary>
        public GalnotroDatabase(string path) : base(path, true)
        {
            // Create the tables if the don't exsit.
            CreateTable<Homework>();
            CreateTable<SchoolNotification>();
            CreateTable<SchoolActivity>();
            CreateTable<ClassRoom>();
            CreateTable<Schedule>();
        }


        public IEnumerable<T> GetItems<T>() where T : IBusinessEntity, new()
        {
            lock (locker)
            {
                // ToList runs inside the lock. Returning the lazy Table query would put off the
                // database read until after the lock is released.
                return (from i in Table<T>() select i).ToList();
            }
        }

        public T GetItem<T>(int id) where T : IBusinessEntity, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.ID == id);
            }
        }

        public int SaveItem<T>(T item) where T : IBusinessEntity
        {
            lock (locker)
            {
                // An ID of 0 means the row has not been inserted yet. For a new row the result is
                // Insert's row count, while SQLite-net writes the generated key into item.ID.
                if (item.ID != 0)
                {
                    Update(item);
                    return item.ID;
                }


                return Insert(item);
            }
        }

        public int DeleteItem<T>(int id) where T : IBusinessEntity, new()
        {
            lock (locker)
            {
                // Deleting needs only the primary key, so a stub T carrying just the ID is passed.
                // The result is the number of rows removed, 0 if none.
                var item = new T { ID = id };
                return Delete(item);
            }
        }

        public IEnumerable<T> GetActivityByField<T>(string fieldName, string queryValue) where T : IBusinessEntity, new()
        {
            lock (locker)
            {
                var column = fieldName == null ? null : GetMapping(typeof(T)).FindColumn(fieldName);
                if (column == null)
                    return new List<T>();

                // The column name comes from the table mapping and queryValue is bound as a
                // parameter. The table read is always SchoolActivity, whatever T is.
                return Query<T>("SELECT * FROM SchoolActivity WHERE \"" + column.Name + "\" = ?", queryValue);
            }
        }

        public T GetItemByServerId<T>(int serverId) where T : IBusinessEntity, new()
        {
            lock (locker)
            {
                // Reads the whole table into memory before filtering. First throws
                // InvalidOperationException on no match and takes the first row in table order
                // when ServerIds repeat.
                return Table<T>().Select(i => i).ToList().Where(delegate(T record) { return (record.ServerId == serverId); }).First();
            }
        }
    }
}
