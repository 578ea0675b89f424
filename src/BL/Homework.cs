/*
 * Local SQLite row for one homework entry, keyed locally by the auto-incremented ID and linked to
 * the service by ServerId and to a classroom by ClassroomId.
 */
using System;
using MelvoRo.BL.Contracts;
using SQLite;

namespace MelvoRo.BL
{
    public class Homework : IBusinessEntity
    {
        public Homework() { }

        [PrimaryKey, AutoIncrement]
        public int ID
        {
            set;
            get;
        }

        public int ServerId
        {
            get; set;
        }

        public int ClassroomId
        {
            get; set;
        }

        public string Program
        {
            get; set;
        }

        public string Duty
        {
            get; set;
        }

        /// <summary>
        /// Sync does not fill this. HomeWorkManager.GetHomeworks writes a day label here on the
        /// objects it returns.
        /// </summary>
        public string Tag
        {
            get;
            set;
        }

        public DateTime RequiredAt
        {
            get;
            set;
        }

        public DateTime CreatedAt
        {
            get;
            set;
        }
    }
}
