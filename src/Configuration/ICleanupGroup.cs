/*
 * Marks cleanup items that hold other items; it adds no members of its own.
 */
namespace PrivacyGuard.Configuration
{
    public interface ICleanupGroup : ICleanupItem
    {
    }
}
