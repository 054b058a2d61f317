using System.Data.Entity;

namespace DalneVio.Models
{
    /// <summary>
    /// An entity that stamps itself when saved: the context's SaveChanges calls OnSaveChanges for
    /// each added or modified entry of a subclass.
    /// </summary>
    public abstract class BaseModel
    {
        public virtual void OnSaveChanges<T>(T Obj, EntityState state)
        {
        }
    }
}
