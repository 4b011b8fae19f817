// Stand-in for the DevExpress.XamarinForms.Core package (not served here): only the members the editors call.
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace DevExpress.Utils {
	public static class DXColor {
		public static readonly Color Default = Color.Default;
		public static readonly Color Transparent = Color.Transparent;
	}
}

namespace DevExpress.XamarinForms.Core {
	/// <summary>
	/// Re-entrancy guard: an action run under the lock can tell that it was called from inside it.
	/// </summary>
	public class Locker {
		int lockCount;
		public void DoLockedAction(Action action) {
			lockCount++;
			try {
				action();
			}
			finally {
				lockCount--;
			}
		}
		public void DoLockedActionIfNotLocked(Action action) {
			if(lockCount == 0)
				DoLockedAction(action);
		}
		public void DoIfNotLocked(Action action) {
			if(lockCount == 0)
				action();
		}
	}
}

namespace DevExpress.XamarinForms.Core.Internal {
	public static class BindableRegistrar {
		public static BindableRegistrar<T> New<T>() where T : BindableObject {
			return new BindableRegistrar<T>();
		}
	}
	/// <summary>
	/// Builds a BindableProperty named after the CLR property the expression reads, owned by T.
	/// </summary>
	public class BindableRegistrar<T> where T : BindableObject {
		public BindablePropertyBuilder<T, TValue> Create<TValue>(Expression<Func<T, TValue>> property) {
			return new BindablePropertyBuilder<T, TValue>(((MemberExpression)property.Body).Member.Name);
		}
	}
	public class BindablePropertyBuilder<T, TValue> where T : BindableObject {
		readonly string name;
		TValue defaultValue;
		Action<T> changed;
		internal BindablePropertyBuilder(string name) {
			this.name = name;
		}
		public BindablePropertyBuilder<T, TValue> WithDefaultValue(TValue value) {
			defaultValue = value;
			return this;
		}
		public BindablePropertyBuilder<T, TValue> WhenChanged(Action<T> action) {
			changed = action;
			return this;
		}
		public BindableProperty AsProperty() {
			Action<T> action = changed;
			return BindableProperty.Create(name, typeof(TValue), typeof(T), defaultValue,
				propertyChanged: action == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => action((T)b)));
		}
	}
}

namespace DevExpress.XamarinForms.Core.Utils.Internal {
	/// <summary>
	/// Reads or writes a public instance property by name; a missing, unreadable or unwritable
	/// property (or a value of the wrong type) gives false instead of an exception.
	/// </summary>
	public static class ReflectionUtils {
		public static bool TryGetPropertyValue(object obj, string propertyName, out object value) {
			PropertyInfo property = obj?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			value = property != null && property.CanRead ? property.GetValue(obj) : null;
			return property != null && property.CanRead;
		}
		public static bool TrySetPropertyValue(object obj, string propertyName, object value) {
			PropertyInfo property = obj?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			if(property == null || !property.CanWrite)
				return false;
			try {
				property.SetValue(obj, value);
				return true;
			}
			catch(ArgumentException) {
				return false;
			}
		}
	}
}
