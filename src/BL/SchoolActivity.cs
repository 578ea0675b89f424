/*
 * Local SQLite row for one school activity, matched to the service by ServerId. FeedsManager sets
 * IsDeleted instead of removing the row, and SchoolActivityManager skips such rows and fills Tag.
 */
using MelvoRo.BL.Contracts;
using SQLite;
using System;

namespace MelvoRo.BL
{
    public class SchoolActivity : IBusinessEntity
    {
        public SchoolActivity() { }

        [PrimaryKey, AutoIncrement]
        public int ID
        {
            get; set;
        }

        public int ServerId
        {
            get;
            set;
        }

        public int SchoolId
        {
            get;
            set;
        }

        public int ClassId
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }


        public string PicUrl
        {
            get;
            set;
        }


        public bool IsDeleted
        {
            get;
            set;
        }

        public string Tag
        {
            get;
            set;
        }

        /// <summary>
        /// SchoolActivityManager may overwrite this with DateTime.MinValue on the returned objects
        /// for every activity except the first one on a date.
        /// </summary>
        public DateTime CreatedAt
        {
            get;
            set;
        }

    }
}
