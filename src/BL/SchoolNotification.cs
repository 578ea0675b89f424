/*
 * Local SQLite row for one school notification, matched to the service by ServerId. Sync marks it
 * IsDeleted rather than removing it, and SchoolNotificationManager leaves such rows out and sets
 * Tag.
 */
using SQLite;
using System;
using MelvoRo.BL.Contracts;

namespace MelvoRo.BL
{
    public class SchoolNotification : IBusinessEntity
    {
        public SchoolNotification() { }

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

        public string Title
        {
            get;
            set;
        }

        public string Content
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

        public DateTime CreatedAt
        {
            get;
            set;
        }

    }
}
