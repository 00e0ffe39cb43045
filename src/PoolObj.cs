/*
 * Generic pool: Create pops a stored object or instantiates the one given to SetOriginal, calling
 * Init either way. Pool calls Sleep before storing the object. Both fields are static, so each T
 * shares one pool.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PoolObj<T> : MonoBehaviour
{
	public abstract void Init();

	public abstract void Sleep();

	static Stack<T> mObjPool = new Stack<T>();

	static GameObject mOriginal;
	public static void SetOriginal(GameObject origin)
	{
		mOriginal = origin;
	}

	public static T Create()
	{
		T gObj;
		if (mObjPool.Count > 0)
		{
			gObj = Pop();
		}
		else
		{
			GameObject gO = (GameObject)Instantiate(mOriginal);
			gObj = gO.GetComponent<T>();
		}
		(gObj as PoolObj<T>).Init();
		return gObj;
	}

	static T Pop()
	{
		return mObjPool.Pop();
	}

	public static void Pool(T obj)
	{
		(obj as PoolObj<T>).Sleep();
		mObjPool.Push(obj);
	}

	public static void Clear()
	{
		// Drops the references only; pooled objects are not destroyed.
		mObjPool.Clear();
	}


}
