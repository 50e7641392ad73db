/*
 * Write operations for a repository of T; DeleteById takes the key as object, so any key type
 * fits.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    public interface IEditEnabled<T>
    {
        T Save(T item);
        void Delete(T item);
        void DeleteById(object id);
    }
}
