using System;
using QuaneDor.Loging;


namespace QuaneDor.Driver.Pool
{
  /// <summary>
  /// Slot (cell) for pooling object.
  /// Primary created by Pool class
  /// </summary>
  /// <typeparam name="T">type of pooled object</typeparam>
  public sealed class PoolSlot<T> : IDisposable
  {
    /// <summary>
    /// Always the same object for the slot's lifetime; only the in-pool flag changes.
    /// </summary>
    private readonly T _object;
    private readonly Pool<T> _pool;
    private Boolean _inPool;

    internal PoolSlot(T @object, Pool<T> pool)
    {
      _object = @object;
      _pool = pool;
    }

    internal Boolean GetStatus(Pool<T> pool)
    {
      // Guards against a slot being queried by a pool other than the one that created it.
      if (_pool != pool)
      {
        throw new ArgumentException("This slot not for specified pool", "pool");
      }

      return _inPool;
    }

    internal void SetStatus(Boolean inPool)
    {
      _inPool = inPool;
    }

    public T Object { get { return _object; } }

    public void Dispose()
    {
      // Disposing a slot returns it to its pool; it does not dispose the pooled object.
      _pool.Release(this);
    }
  }
}
