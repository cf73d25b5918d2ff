using System;
using UnityEngine;

public abstract class SBase
{
	protected const int m_iLev = 7000;

	/// <summary>
	/// 回调函数提醒
	/// </summary>
	protected Action CallBack ;

	/// <summary>
	/// 初始化
	/// </summary>
	public abstract void Init();

	/// <summary>
	/// 更新
	/// </summary>
	public abstract void update();

	/// <summary>
	/// 释放
	/// </summary>
	public abstract void dispose();

	/// <summary>
	/// build runs before Init so Init can use what build stored from obj.
	/// </summary>
	public SBase(object obj)
	{
		build(obj);
		Init();
	}

	public SBase()
	{
		Init();
	}

	public virtual void build(object obj)
	{
	}
}
