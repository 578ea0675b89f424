/*
 * Pulls activities, notifications, classrooms, homework and schedules from SchoolService and
 * merges them into the local SQLite store through the entity managers. Each Update method awaits
 * the remote list and loads the local list once. Then, for every remote item, it scans the local
 * list for a row whose ServerId equals the remote id, comparing both as strings. Remote items with
 * no match are inserted as new rows; for activities and notifications, an existing match is also
 * marked deleted when the service flags it so. Each method returns true only if it wrote at least
 * one row.
 */
using MelvoRo.SAL;
using System;
using System.Threading.Tasks;

namespace MelvoRo.BL.Managers
{
    class FeedsManager
    {
        static FeedsManager()
        {
        }

        public async static Task<bool> UpdateActivitiesFromService()
        {
            bool isUpdated = false;
            var schoolService = new SchoolService();
            var activities = await schoolService.RefreshActivitiesAsync();
            // GetSchoolActivities leaves out rows already marked deleted, and it may have set
            // CreatedAt to DateTime.MinValue and filled Tag on the objects it returns.
            var dbActivities = SchoolActivityManager.GetSchoolActivities();


            foreach (var activity in activities)
            {
                bool found = false;
                foreach (var dbActivity in dbActivities)
                {
                    // The inner loop has no break, so every local row with this ServerId is
                    // visited and each one can be flagged deleted.
                    if (activity.activity_id.ToString() == dbActivity.ServerId.ToString())
                    {
                        found = true;

                        if (activity.is_deleted && !dbActivity.IsDeleted)
                        {
                            dbActivity.IsDeleted = true;
                            // Saves the object as GetSchoolActivities returned it, so any
                            // CreatedAt or Tag that method rewrote is written back along with
                            // IsDeleted.
                            SchoolActivityManager.SaveSchoolActivity(dbActivity);
                            isUpdated = true;
                        }
                    }
                }

                // Remote items already deleted on the service are never inserted. A remote id with
                // no local match and is_deleted false becomes a new row carrying
                // Constants.SchoolId.
                if (!found && !activity.is_deleted)
                {
                    SchoolActivityManager.SaveSchoolActivity(new SchoolActivity { SchoolId = Constants.SchoolId, ServerId = activity.activity_id, PicUrl = activity.pic_url, Comment = activity.comment, CreatedAt = activity.created_at });
                    isUpdated = true;
                }
            }

            return isUpdated;
        }

        public async static Task<bool> UpdateNotificationsFromService()
        {
            bool isUpdated = false;
            var schoolService = new SchoolService();
            var notifications = await schoolService.RefreshNotificationsAsync();
            var dbNotifications = SchoolNotificationManager.GetSchoolNotifications();


            foreach (var note in notifications)
            {
                bool found = false;
                foreach (var dbNote in dbNotifications)
                {
                    if (note.note_id.ToString() == dbNote.ServerId.ToString())
                    {
                        found = true;

                        // Only the change from not deleted to deleted is applied; a remote item
                        // that is not deleted leaves the local flag as it is.
                        if (note.is_deleted && !dbNote.IsDeleted)
                        {
                            dbNote.IsDeleted = true;
                            SchoolNotificationManager.SaveSchoolNotification(dbNote);
                            isUpdated = true;
                        }
                    }
                }

                if (!found && !note.is_deleted)
                {
                    SchoolNotificationManager.SaveSchoolNotification(new SchoolNotification { ServerId = note.note_id, Title = note.title, Content = note.details, IsDeleted = false, CreatedAt = note.created_at });
                    isUpdated = true;
                }
            }

            return isUpdated;
        }

        public async static Task<bool> UpdateClassRoomsFromService()
        {
            bool isUpdated = false;
            var schoolService = new SchoolService();
            var classes = await schoolService.RefreshClassRoomsAsync();
            var dbClasses = ClassRoomManager.GetClassRooms();

            // Classrooms are insert-only. A matched classroom is not updated, so changes on the
            // service to grade, grade name or section do not reach existing rows.
            foreach (var cls in classes)
            {
                bool found = false;
                foreach (var dbCls in dbClasses)
                {
                    if (cls.id.ToString() == dbCls.ServerId.ToString())
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    ClassRoomManager.SaveClassRoom(new ClassRoom { ServerId = cls.id, Grade = cls.grade, GradeName = cls.grade_name, Section = cls.section, Chosen = false });
                    isUpdated = true;
                }
            }

            return isUpdated;
        }

        public async static Task<bool> UpdateHomeworkFromService(int classId)
        {
            bool isUpdated = false;
            var schoolService = new SchoolService();
            var homeworkFeeds = await schoolService.RefreshHomeWorkAsync(classId);
            // The local side holds only rows whose ClassroomId equals classId, so matching is
            // limited to that class.
            var dbHomeworks = HomeWorkManager.GetHomeworks(classId);

            foreach (var homeworkFeed in homeworkFeeds)
            {
                bool found = false;
                foreach (var dbHomework in dbHomeworks)
                {
                    if (homeworkFeed.id.ToString() == dbHomework.ServerId.ToString())
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    // Duty arrives percent-encoded and is decoded, so %20 becomes a space. An
                    // empty required_at falls back to 2000-01-01; any other text goes through
                    // Convert.ToDateTime, which throws FormatException when it cannot parse it.
                    HomeWorkManager.SaveHomework(new Homework { ServerId = homeworkFeed.id, ClassroomId = homeworkFeed.class_id, Program = homeworkFeed.program, Duty = Uri.UnescapeDataString(homeworkFeed.duty), RequiredAt = homeworkFeed.required_at != "" ? Convert.ToDateTime(homeworkFeed.required_at) : Convert.ToDateTime("2000-01-01"), CreatedAt = homeworkFeed.created_at });
                    isUpdated = true;
                }
            }

            return isUpdated;
        }


        public async static Task<bool> UpdateScheduleFromService()
        {
            bool isUpdated = false;
            var schoolService = new SchoolService();
            var scheduleFeeds = await schoolService.RefreshSchedulesAsync();
            var dbSchedules = ScheduleManager.GetSchedules();

            foreach (var scheduleFeed in scheduleFeeds)
            {
                bool found = false;
                foreach (var dbSchedule in dbSchedules)
                {
                    if (scheduleFeed.schedule_id.ToString() == dbSchedule.ServerId.ToString())
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    // Unlike the other feeds, the schedule's created_at goes through
                    // Convert.ToDateTime, which reads strings with the current culture. IsDeleted
                    // and SchoolId keep their defaults.
                    ScheduleManager.SaveSchedule(new Schedule { ServerId = scheduleFeed.schedule_id, ClassroomId = scheduleFeed.class_id, AvatorUrl = scheduleFeed.avator_url, CreatedAt = Convert.ToDateTime(scheduleFeed.created_at) });
                    isUpdated = true;
                }
            }

            return isUpdated;
        }


    }
}
