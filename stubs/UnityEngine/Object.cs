// Stand-in for the Unity engine: Object, the base of everything that has a name and can be destroyed.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public class Object
	{
		// destroyed: gone for good (equals null); dying: being destroyed, its OnDisable calls are running.
		internal bool destroyed, dying;
		private string _name;

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { Host.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Identity, so that objects stay usable as dictionary keys even after they are destroyed.
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
	}
}
