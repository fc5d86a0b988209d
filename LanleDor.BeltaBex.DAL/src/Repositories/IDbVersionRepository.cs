/*
 * Contract for reading the database's stored schema version and updating it.
 */
namespace LanleDor.BeltaBex.DAL.Repositories
{
    public interface IDbVersionRepository
    {
        int GetVersion();
        int UpdateVersion(int version);
    }
}
