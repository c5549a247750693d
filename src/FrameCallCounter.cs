/// <summary>
/// Throttles work across frames: each read of CanCallThisFrame advances a counter, and one read in
/// every CallEvery + 1 returns true.
/// </summary>
public class FrameCallCounter
{
	private int _callIndex = 0;
	
	public FrameCallCounter(int callEvery)
	{
		CallEvery = callEvery;
	}
	
	#region Accessors
	
	public int CallEvery
	{
		get;
		set;
	}
	public bool CanCallThisFrame
	{
		get
		{
			_callIndex ++;
			if(_callIndex > CallEvery) _callIndex = 0;		// Reset count
			
			if(_callIndex == CallEvery) return true;
			
			return false;
	   }
	}  
	#endregion
}
