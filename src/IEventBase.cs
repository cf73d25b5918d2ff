/*
 * Events must implement Init; IsFinish delegates to Finish, which defaults to true.
 */
using UnityEngine;

public abstract class IEventBase {
	public abstract bool Init();

	public virtual void Update() { }

	public virtual bool Finish() { return true; }

	public virtual bool IsFinish() { return this.Finish(); }
}
