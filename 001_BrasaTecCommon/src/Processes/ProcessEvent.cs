namespace BrasaTec.Common.Processes
{
	public enum ProcessEventType
	{
		Creation,
		Deletion
	}

	/// <summary>
	/// A process start or end reported by ProcessEventMonitor.
	/// </summary>
	public class ProcessEvent
	{
		public ProcessEventType EventType { get; set; }
		public int Id { get; set; }
		public string Name { get; set; }
		public string ExecutablePath { get; set; }
	}
}
