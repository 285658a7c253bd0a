/*
 * Wraps an inner NetReceiver created from a type that has a public parameterless constructor, and
 * forwards its data and error events as its own, with no settings lookup or mediator subscription
 * of its own.
 */
using System;
namespace Torrimex.Navsuite.RadarNetwork
{
	public abstract class NetState : NetReceiver
	{
		#region CTOR
		public NetState(Type typeReceiver)
		{
			NetReceiver receiver = (NetReceiver)Activator.CreateInstance(typeReceiver);
			_Receiver = receiver;
			_TypeName = typeReceiver.Name;
			receiver.ReceivedDataEvent += OnReceivedDataEvent;
			receiver.ErrorDataEvent += OnErrorDataEvent;
		}

        public NetState() { }
		#endregion
	}
}
