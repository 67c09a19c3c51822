/*
 * Keeps reusable objects in stacks keyed by a name string, handing out the most recently returned
 * object or creating one when that stack is empty. BasePool and ThreadSafeBasePool share the same
 * logic, and the thread-safe one wraps check-out and check-in in a lock on the pool instance.
 * Subclasses supply Create and the hooks run on each object as it leaves or returns. ObjectPool
 * and ThreadSafeObjectPool are per-type singletons created on first use. Both of these call the
 * object's own CheckOut and CheckIn and build new objects with new T().
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PoolList<T> : List<T>
{
	
	
}

public class PoolDictionary<T> : Dictionary<string, PoolList<T>>
{
	
}

public abstract class BasePool<T>
{
	/// <summary>
	/// Incremented on every CheckOut and decremented on every CheckIn, whatever the name, so it
	/// counts objects outstanding across all names; returning an object that was never handed out
	/// lowers it, possibly below zero.
	/// </summary>
	protected int _numCheckedOut = 0;
	
	protected abstract void CheckOutImpl(T objectToCheckOut);
	protected abstract void CheckInImpl(T objectToCheckIn);

	/// <summary>
	/// Maps a pool name to its idle objects; CheckOut() and CheckIn(t) use the empty string as the
	/// name.
	/// </summary>
	protected PoolDictionary<T> _pool = new PoolDictionary<T>();

	protected abstract T Create(string s);

	protected void PrintStatsStart(StringBuilder b)
	{
		b.Append("\n<" + typeof(T) + "> Stats\n");
	}

	protected void PrintStatsEnd(StringBuilder b)
	{
		b.Append("<" + typeof(T) + "> End Stats\n");
	}

	/// <summary>
	/// Virtual so subclasses can add lines; with two names it writes e.g. "Checked out:3", then
	/// "a:2" and "b:0" under "Pool counts:".
	/// </summary>
	protected virtual void PrintStatsBody(StringBuilder b)
	{
		b.Append("\tChecked out:" + _numCheckedOut + "\n");
        b.Append("\tPool counts:\n");

        foreach (var kvp in _pool)
        {
            b.Append("\t\t" + kvp.Key + ":" + kvp.Value.Count + "\n");
        }
	}

	/// <summary>
	/// Start, body and end are appended in that order into one builder, so the stats reach the log
	/// as a single message.
	/// </summary>
	protected void PrintStats()
	{
		StringBuilder b = new StringBuilder();
		PrintStatsStart(b);
		PrintStatsBody(b);
		PrintStatsEnd(b);
		Debug.Log(b.ToString());
	}


    /// <summary>
    /// Takes from the end of the list (LIFO): with pool "a" holding [x, y], it returns y and leaves
    /// [x]; on an empty list it calls Create with the same name, and the hook runs in both cases.
    /// </summary>
    public T CheckOut(string poolName = "")
    {
        _numCheckedOut++;
        var list = GetPool(poolName);
        if (list.Count > 0)
        {
            var item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            CheckOutImpl(item);
            return item;
        }

        var newObject = Create(poolName);
        CheckOutImpl(newObject);
        return newObject;
    }

    public void CheckIn(T t)
    {
        CheckIn(t, string.Empty);
    }

    /// <summary>
    /// The object is stored under whatever name is passed, not necessarily the one it came from,
    /// and nothing stops the same object being added twice.
    /// </summary>
    public void CheckIn(T t, string poolName)
    {
		_numCheckedOut--;
        CheckInImpl(t);
        GetPool(poolName).Add(t);
    }

    /// <summary>
    /// Adds an empty list the first time a name is seen, so an unknown name never throws.
    /// </summary>
    protected PoolList<T> GetPool(string poolName)
    {
        if (!_pool.ContainsKey(poolName))
        {
            _pool.Add(poolName, new PoolList<T>());
        }

        return _pool[poolName];
    }

	/// <summary>
	/// Pre-fills a named stack; these objects skip CheckInImpl and leave the checked-out counter
	/// unchanged.
	/// </summary>
	protected virtual void CacheMany(string s, int count)
	{
		var l = GetPool(s);
		for (int i = 0; i < count; ++i)
		{
			l.Add(Create(s));
		}
	}
}

public class ObjectPool<T> : BasePool<T>
	where T : PoolableObject, new()
{
	private static ObjectPool<T> _instance;
	private GameObject _organizingObject;
	
	public static ObjectPool<T> Instance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("__ObjectPool__" + typeof(T));
			_instance = new ObjectPool<T>();
			_instance._organizingObject = go;
		}

		return _instance;
	}
	
	protected override void CheckOutImpl(T objectToCheckOut)
    {
		objectToCheckOut.CheckOut();
	}

    protected override void CheckInImpl(T objectToCheckIn)
    {
		objectToCheckIn.CheckIn();
	}

	protected override T Create(string s)
	{
		// The name is ignored, so every named stack of this pool holds the same kind of object.
		return new T();
	}
}

public abstract class ThreadSafeBasePool<T>
{
	protected int _numCheckedOut = 0;
	
	protected abstract void CheckOutImpl(T objectToCheckOut);
	protected abstract void CheckInImpl(T objectToCheckIn);

	protected PoolDictionary<T> _pool = new PoolDictionary<T>();

	protected abstract T Create(string s);

	/// <summary>
	/// Builds one log line, e.g. "Pool Foo Checked Out: 2", followed by one tab-indented "name :
	/// count" line per stack.
	/// </summary>
	protected void PrintStats()
	{
		var builder = string.Empty;
		builder = "Pool " + typeof(T) + " Checked Out: " + _numCheckedOut;
		foreach (var kvp in _pool)
		{
			builder += "\n\t" + kvp.Key + " : " + kvp.Value.Count;
		}
		Debug.Log(builder);
	}

    public T CheckOut(string poolName = "")
    {
		// Locking the instance serialises CheckOut and CheckIn on the same pool, so two threads
		// cannot take the same last item.
		lock (this)
		{
			_numCheckedOut++;
			var list = GetPool(poolName);
			if (list.Count > 0)
			{
				var item = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				CheckOutImpl(item);
				return item;
			}

			var newObject = Create(poolName);
			CheckOutImpl(newObject);
			return newObject;
		}
    }

    public void CheckIn(T t)
    {
        CheckIn(t, string.Empty);
    }

    public void CheckIn(T t, string poolName)
    {
		lock (this)
		{
			_numCheckedOut--;
			CheckInImpl(t);
			GetPool(poolName).Add(t);
		}
    }

    protected PoolList<T> GetPool(string poolName)
    {
        if (!_pool.ContainsKey(poolName))
        {
            _pool.Add(poolName, new PoolList<T>());
        }

        return _pool[poolName];
    }

	protected virtual void CacheMany(string s, int count)
	{
		var l = GetPool(s);
		for (int i = 0; i < count; ++i)
		{
			l.Add(Create(s));
		}
	}
}

public class ThreadSafeObjectPool<T> : ThreadSafeBasePool<T>
	where T : ThreadSafePoolableObject, new()
{
	private static ThreadSafeObjectPool<T> _instance;
	private static object s_staticLock = new object();
	public static ThreadSafeObjectPool<T> Instance()
	{
		// The shared static lock makes concurrent first calls create exactly one instance.
		lock (s_staticLock)
		{
			if (_instance == null)
			{
				_instance = new ThreadSafeObjectPool<T>();
			}

			return _instance;
		}
	}
	
	protected override void CheckOutImpl(T objectToCheckOut)
    {
		objectToCheckOut.CheckOut();
	}

    protected override void CheckInImpl(T objectToCheckIn)
    {
		objectToCheckIn.CheckIn();
	}

	protected override T Create(string s)
	{
		return new T();
	}
}
