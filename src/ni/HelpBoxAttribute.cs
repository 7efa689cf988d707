/*
 * Carries a message and severity for a field; AllowMultiple lets one field hold several, and
 * severity defaults to None (0).
 */
using System;
using UnityEngine;

namespace ni {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple=true)]
	public class HelpBoxAttribute : PropertyAttribute {
		public string message;
		public MessageType messageType;
		
		public HelpBoxAttribute(string message, MessageType messageType = MessageType.None) {
			this.message = message;
			this.messageType = messageType;
		}
		
		public enum MessageType {
			None = 0,
			Info = 1,
			Warning = 2,
			Error = 3
		}
	}
}
