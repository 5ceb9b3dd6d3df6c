/*
 * Abstracts mapping a file name to a local file path.
 */
namespace Zalrinor.Repositories
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
