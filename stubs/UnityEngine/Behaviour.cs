// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Enabling/disabling calls OnEnable/OnDisable when the object is active.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		internal void SetEnabledSilently(bool value)
		{
			isEnabled = value;
		}
	}
}
