/*
 * Keeps a set of named boolean flags, where a flag is on while its name is in the list, and raises
 * OnFlagChanged whenever one is added or removed.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Interaction {
	public class FlagChangedEventArgs : EventArgs
	{
		public string flag;

		public FlagChangedEventArgs (string flag)
		{
			this.flag = flag;
		}
	}
	
	public class Flags
	{
		List<string> _flags;
		
		public event EventHandler<FlagChangedEventArgs> OnFlagChanged;
		
		public Flags ()
		{
			_flags = new List<string>();
		}
		
		public bool get(string name) {
			return _flags.Contains(name);
		}

		public void set(string name) {
		    // Setting a flag that is already on, or unsetting one that is off, changes nothing and
		    // raises no event.
		    if (!_flags.Contains(name)) {
		        _flags.Add(name);
		        triggerFlagChanged(name);
		    }
		}

		public void unset(string name) {
		    if (_flags.Contains(name)) {
		        _flags.Remove(name);
		        triggerFlagChanged(name);
		    }
		}
		
		private void triggerFlagChanged(string name) {
		    
		    if (OnFlagChanged != null) {
                OnFlagChanged(this, new FlagChangedEventArgs(name));
            }
		}
	}
}
