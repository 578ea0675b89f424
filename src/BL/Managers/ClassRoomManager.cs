/*
 * Thin static layer over MadrastiRepository for classrooms. GetClassRooms copies the stored rows
 * and sorts them by Grade, then by Section, while lookup, save and delete pass straight through.
 */
using System.Collections.Generic;
using System.Linq;
using MelvoRo.DAL;

namespace MelvoRo.BL.Managers
{
    public static class ClassRoomManager
    {
        static ClassRoomManager()
        {
        }

        /// <summary>
        /// Goes through GetItemByServerId, which throws InvalidOperationException when no classroom
        /// has this ServerId.
        /// </summary>
        public static ClassRoom GetClassRoomByServerId(int serverId)
        {
            return MadrastiRepository.GetByServerId(serverId);
        }
        public static IList<ClassRoom> GetClassRooms()
        {
            return new List<ClassRoom>(MadrastiRepository.GetClassRooms()).OrderBy(xx => xx.Grade).ThenBy(xx => xx.Section).ToList();
        }


        public static int SaveClassRoom(ClassRoom item) { return MadrastiRepository.SaveClassRoom(item); }


        public static int DeleteClassRoom(int id)
        {
            return MadrastiRepository.DeleteClassRoom(id);
        }
    }
}
