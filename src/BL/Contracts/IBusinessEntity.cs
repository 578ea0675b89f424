/*
 * Declares a contract requiring two settable integer identifiers, ID and ServerId.
 */
namespace MelvoRo.BL.Contracts
{
    public interface IBusinessEntity
    {
        int ID { get; set; }
        int ServerId { get; set; }
    }
}
