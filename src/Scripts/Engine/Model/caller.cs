/*
 * Caller is a string-keyed signal hub with separate tables for parameterless handlers and
 * string-argument handlers. Listen appends, so a handler added twice runs twice per call.
 * CancelListen removes one occurrence, and raising an unknown signal does nothing. ActiveEvent
 * wraps an ActiveState in EventArgs.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System;


    public class ActiveEvent : EventArgs
    {
        public ActiveState state;

        public ActiveEvent(ActiveState state)
        {
            this.state = state;
        }
    }


    public class Caller
    {
        Dictionary<string, List<Action>> fakeEvents = new Dictionary<string, List<Action>>();
		Dictionary<string, List<Action<string>>> fakeStringEvents = new Dictionary<string, List<Action<string>>>();

        public void Listen(string toListen, Action action)
        {
            List<Action> list;

            if (!fakeEvents.TryGetValue(toListen, out list))
            {
                // Creates the list the first time a signal name is used.
                fakeEvents[toListen] = list = new List<Action>();
            }
            list.Add(action);
        }

		public void Listen(string toListen, Action<string> action)
        {
			List<Action<string>> list;
			
			if (!fakeStringEvents.TryGetValue(toListen, out list))
            {
				fakeStringEvents[toListen] = list = new List<Action<string>>();
			}
			list.Add(action);
		}
		
		
        public void CancelListen(string toListen, Action action)
        {
            List<Action> list;

            if (
                fakeEvents.TryGetValue(toListen, out list) &&
                list.Contains(action))
            {
                // List.Remove drops only the first matching occurrence.
                list.Remove(action);
            }
        }
		
		public void CancelListen(string toListen, Action<string> action)
        {
			List<Action<string>> list;
			
			if (fakeStringEvents.TryGetValue(toListen, out list) && list.Contains(action))
            {
				list.Remove(action);
			}
		}

        public void Call(string signal)
        {
            List<Action> list;
            if (fakeEvents.TryGetValue(signal, out list))
            {
                // Runs handlers from last registered to first. A handler can remove itself
                // mid-dispatch without others being skipped. A handler added during the call lands
                // past the index and is not run in this pass.
                int i = list.Count;
                while (i-- > 0)
                {
                    list[i]();
                }
            }
        }

        public void Call(string signal, string param)
        {
			List<Action<string>> list;
			if (fakeStringEvents.TryGetValue(signal, out list))
            {
				int i = list.Count;
				while (i-- > 0)
                {
					list[i](param);
				}
			}
		}
		
		internal void Destroy ()
		{
			// Replaces both tables instead of clearing them, dropping every listener.
			fakeEvents = new Dictionary<string, List<Action>>();
			fakeStringEvents = new Dictionary<string, List<Action<string>>>();
		}
    }
