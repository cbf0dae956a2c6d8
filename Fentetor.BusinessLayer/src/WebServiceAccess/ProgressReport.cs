/*
 * Holds the step count, current step and step name reported while requests run.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess
{
	public class ProgressReport
	{
		public int MaxStep { get; set; }
		public int CurrentStep { get; set; }
		public string CurrentStepName { get; set; }
	}
}
