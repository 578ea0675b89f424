/*
 * Local SQLite row for one class schedule entry, with ServerId tying it to the service record.
 * IsDeleted hides it from ScheduleManager.GetSchedules, and Tag carries the day label that method
 * computes.
 */
using SQLite;
using System;
using MelvoRo.BL.Contracts;

namespace MelvoRo.BL
{
    public class Schedule : IBusinessEntity
    {
        public Schedule() { }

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

        public int ClassroomId
        {
            get;
            set;
        }

        public string AvatorUrl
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
