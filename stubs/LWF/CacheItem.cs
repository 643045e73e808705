// Stand-in for LWF's UnityRenderer.CacheItem: one cached resource.
namespace LWF.UnityRenderer
{
	public class CacheItem<T>
	{
		readonly T _entity;

		public CacheItem(T entity)
		{
			_entity = entity;
		}

		public T Entity()
		{
			return _entity;
		}
	}
}
