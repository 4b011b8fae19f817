using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]
[assembly: InternalsVisibleTo("DevExpress.XamarinForms.Editors.Android")]
[assembly: InternalsVisibleTo("SelfOrder.Tests")]

namespace DevExpress.XamarinForms.Editors {
	/// <summary>
	/// Called by the app before its first XAML page so this assembly is loaded and its xmlns is known.
	/// </summary>
	public static class Initializer {
		public static void Init() {
		}
	}
	public enum BoxMode { Outlined, Filled, Plain }
	public enum IconVisibility { Auto, Always, Never }
	/// <summary>
	/// Limit: characters beyond MaxCharacterCount are never accepted. Temporary: they are shown for
	/// a moment and then cut back.
	/// </summary>
	public enum OverflowMode { Limit, Temporary }
	public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
	public class CompletedEventArgs : EventArgs {
		public CompletedEventArgs(bool clearEditorText) {
			ClearEditorText = clearEditorText;
		}
		public bool ClearEditorText { get; set; }
	}
}
