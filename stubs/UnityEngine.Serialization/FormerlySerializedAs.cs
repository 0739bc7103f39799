// Stand-in for UnityEngine.Serialization's FormerlySerializedAs (the engine cannot be had here):
// an editor hint about a renamed field, with no effect here.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
