// Stand-in for UnityScript's Array: a list of any items, written out with commas between them.
using System.Collections;

namespace UnityScript.Lang {
	public class Array : ArrayList {
		public virtual int length {
			get { return Count; }
		}

		public virtual void Push (object value) {
			Add(value);
		}

		public static implicit operator Array (string[] items) {
			Array array = new Array();
			array.AddRange(items);
			return array;
		}

		public override string ToString () {
			return string.Join(",", ToArray());
		}
	}
}
