using System;
using System.Windows.Controls;

using Backbone = AutoMate.Triggers;
using AutoMate.Triggers.UI;

namespace AutoMate.Triggers.Stock.UI.Controls {
	public class PropertyBase :UserControl{

		/// <summary>
		/// Called when the trigger UI needs to bind the UI to the model data
		/// </summary>
		/// <param name="binder">container for data objects</param>
		public virtual void BindData(Backbone.IBinder binder) {
		}
		/// <summary>
		/// Called when the trigger UI needs to unbind the model data from the UI 
		/// </summary>
		/// <param name="binder">container for data objects</param>
		public virtual void UnbindData(Backbone.IBinder binder) {
		}

		/// <summary>
		/// Called when the binder is invoked to move data from ui to binder object
		/// Implementation must catch any exceptions and display them to the user
		/// </summary>
		/// <returns>is the model in a valid state</returns>
		public virtual bool ValidateData(){
			// The base has no model state to check, so it always reports valid; derived panels
			// override this to reject bad input.
			return true;
		}

		/// <summary>
		/// Starts with an empty handler so that raising the event never finds it null, even when no
		/// host has subscribed.
		/// </summary>
		public event TriggerUIErrorEventHandler UIError = delegate {};

		/// <summary>
		/// Generates a trigger ui error event with this control as the sender.
		/// </summary>
		/// <param name="ex">an exception to display to the user</param>
		protected void RaiseUIError(Exception ex){
			// Raising the event needs no null check: the event starts with an empty delegate, so
			// invoking it with no subscribers does nothing.
			UIError(this, new TriggerUIErrorEventArgs {
				Error = ex
			});
		}
	}
}
