/*
 * Base for small polled tasks with a run id; a task is due for removal once it is stopped or
 * IsOver is true, and the base IsOver is always true.
 */
namespace VeldaVel.Res
{
	public class BaseLittleTask
	{
		private int _nRunID;

		private bool _bStoped;

		public BaseLittleTask()
		{
			_bStoped = false;
		}

		public void SetRunID(int id)
		{
			_nRunID = id;
		}

		public int GetRunID()
		{
			return _nRunID;
		}

		public void Stop()
		{
			_bStoped = true;
		}

		public virtual void Update()
		{
		}

		public virtual bool IsOver()
		{
			return true;
		}

		public bool IsToRemove()
		{
			return _bStoped || IsOver();
		}

		public virtual void Cleanup()
		{
			// Only the stop flag is reset; the run id is kept.
			_bStoped = false;
		}
	}
}
