/*
 * Packages a speaker combine request as event data: each constructor builds a list of
 * CombinedSpeaker entries from GUI widgets or takes a given list, and stores a request type plus
 * either a trigger or a distance.
 */
using System;
using System.Collections.Generic;

using Calderix.SpeakerArray;

namespace Calderix.GUI
{
	public sealed class SpeakerCombineEventArgs : EventArgs
	{
		List<CombinedSpeaker> list;
		SpeakerCombineEventArgsType type;
		double distance;
		SpeakerCombineTrigger trigger;
		
		public SpeakerCombineEventArgs(List<GuiSpeakerWidget> spkList, SpeakerCombineEventArgsType type, SpeakerCombineTrigger trigger)
		{
			this.trigger = trigger;
			
			this.list = new List<CombinedSpeaker>();
			
			this.type = type;
			
			foreach(GuiSpeakerWidget widget in spkList)
				this.list.Add( new CombinedSpeaker(widget.DeviceAddr, widget.Channel));
		}
		
		public SpeakerCombineEventArgs(List<GuiSpeakerWidget> spkList, SpeakerCombineEventArgsType type, double distance)
		{
			this.list = new List<CombinedSpeaker>();
			this.distance = distance;
			this.type = type;
			
			foreach(GuiSpeakerWidget widget in spkList)
			{
				// Widgets lacking a delay or dynamic gain are skipped, so the list may be shorter
				// than spkList, or empty.
				if( widget.Delay == null || widget.DynamicGain == null )
					continue;
				
				this.list.Add(  new CombinedArraySpeaker(widget.DeviceAddr, widget.Channel, widget.Delay, widget.DynamicGain)  );
			}
		}
		
		#region Constructor for create combine or array
		public SpeakerCombineEventArgs(List<CombinedSpeaker> list,double distance)
		{
			// The caller's list is stored as is, so later changes to it show through List.
			this.list = list;
			this.distance=distance;
			// A distance of exactly 0 picks CreateFocusStack; any other value, such as 1.5, picks
			// CreateSubArray.
			if (distance==0) 
				type = SpeakerCombineEventArgsType.CreateFocusStack;
			else
				type = SpeakerCombineEventArgsType.CreateSubArray;
		}
		#endregion
		
		public float Distance
		{
			get
			{
				return (float)distance; 
			}
		}
		
		public SpeakerCombineEventArgsType Type
		{
			get
			{
				return type;
			}
		}
		
		public List<CombinedSpeaker> List
		{
			get
			{
				return list;
			}
		}
		
		public SpeakerCombineTrigger SpeakerCombineTrigger
		{
			get
			{
				// Only the first constructor sets the trigger; the others leave its default value.
				return trigger;
			}
		}
	}
}
