/*
 * Declares a contract for building a SAS token string from a BlobConfig.
 */
using AZCopyStorage.Entities;

namespace AZCopyStorage.Interfaces
{
    public interface IBlobStorageManager
    {
        string GenerateSasToken(BlobConfig config);
    }
}
