/*
 * Local SQLite row for one classroom. ID is the auto-incremented local key, and ServerId is the
 * remote id that FeedsManager compares against during sync. Chosen starts false on every row that
 * sync inserts.
 */
using MelvoRo.BL.Contracts;
using SQLite;

namespace MelvoRo.BL
{
    public class ClassRoom : IBusinessEntity
    {
        public ClassRoom() { }

        [PrimaryKey, AutoIncrement]
        public int ID
        {
            get;
            set;
        }

        public int ServerId
        {
            get;
            set;
        }

        public int Grade
        {
            get;
            set;
        }

        public string GradeName
        {
            get;
            set;
        }

        public string Section
        {
            get;
            set;
        }

        public bool Chosen
        {
            get;
            set;
        }

    }
}
