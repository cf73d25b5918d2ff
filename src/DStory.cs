/*
 * Builds a story from a binary stream in this order: name, id, event count, then the events. Any
 * exception is logged, and the fields keep whatever was read before it.
 */
using UnityEngine;
using Assets.A;
public class DStory {
	public string Name;
	public int Id;
	public DEvent[] Events;
	public DStory(OReadData read) {
		try{
			Name = read.ReadString();
			Id = read.ReadInt();
			int amount = read.ReadInt();

			LogUtils.GetInstance().WriteLog("输出打印event_num： "+ amount);
			LogUtils.GetInstance().WriteLog("输出打印此时的内存：" + UnityEngine.Profiler.GetTotalAllocatedMemory());
			
			Events = new DEvent[amount];
			for (int i = 0; i < amount; i++) {
				// Each event record is preceded by an integer that is read and discarded.
				read.ReadInt();
				Events[i] = new DEvent(read);
			}
		}catch(System.Exception ex){
			LogUtils.GetInstance ().WriteLog ("*******************DStory*********************" );
			LogUtils.GetInstance ().WriteLog (ex.Message  );
		}
	}
}
