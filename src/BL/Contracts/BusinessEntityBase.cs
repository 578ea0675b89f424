/*
 * Base for SQLite-stored business entities: an auto-incremented local key plus a separate server
 * ID.
 */
using SQLite;

namespace MelvoRo.BL.Contracts
{
    public abstract class BusinessEntityBase:IBusinessEntity
    {
        [PrimaryKey, AutoIncrement]
        public int ID{ get; set; }
        public int ServerId { get; set; }
    }
}
