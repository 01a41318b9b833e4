/*
 * Makes a WinForms form keep its placement between runs. The attribute supplies a FormSerializer
 * whose proxy writes Location, then ClientSize for resizable borders, and WindowState when the
 * form has a minimize or maximize box. A minimized state is stored and restored only when the flag
 * is set. Forms cannot be created from a bag, so this only fills existing forms.
 */
using System;
using System.Windows.Forms;
using Dalledor.Verify;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class PersistentFormAttribute : ConfigurationValueAttribute
	{
		///<summary>
		///</summary>
		public PersistentFormAttribute() : this(false) 
		{}

		///<summary>
		///</summary>
		///<param name="saveWindowMinimizedState"></param>
		public PersistentFormAttribute(Boolean saveWindowMinimizedState) 
			: base(new FormSerializer(saveWindowMinimizedState))
		{}

		private sealed class FormSerializationProxy : IConfigurationValue
		{
			private readonly Form _form;
			private readonly Boolean _saveMinimized;

			public FormSerializationProxy(Form form, Boolean saveMinimized)
			{
				_form = form;
				_saveMinimized = saveMinimized;
			}

			public void SaveState(PropertyBag propertyBag)
			{
				// The form is switched to Normal while reading, so the saved bounds are those of
				// the restored window and not the maximized or minimized ones. The original state
				// is put back afterwards.
				FormWindowState state = _form.WindowState;
				_form.WindowState = FormWindowState.Normal;

				propertyBag.SetValue("Location", _form.Location);

				// Only Sizable and SizableToolWindow borders save size, so fixed forms keep their
				// designed size.
				Boolean sizable = (_form.FormBorderStyle == FormBorderStyle.Sizable) | (_form.FormBorderStyle == FormBorderStyle.SizableToolWindow);

				if (sizable)
				{
					propertyBag.SetValue("ClientSize", _form.ClientSize);
				}

				if(_form.MaximizeBox || _form.MinimizeBox)
				{
					// For example, a minimized form with the flag false writes no WindowState, so
					// loading leaves the current state alone.
					if(state != FormWindowState.Minimized || _saveMinimized)
					{
						propertyBag.SetValue("WindowState", state);
					}
				} 
				
				_form.WindowState = state;
			}

			public void LoadState(PropertyBag propertyBag)
			{
				// When a key is missing, the form's current value is used as the default.
				_form.Location = propertyBag.GetValue("Location", _form.Location);

				Boolean sizable = (_form.FormBorderStyle == FormBorderStyle.Sizable) | (_form.FormBorderStyle == FormBorderStyle.SizableToolWindow);

				if(sizable)
				{
					_form.ClientSize = propertyBag.GetValue("ClientSize", _form.ClientSize);
				}

				if(_form.MaximizeBox || _form.MinimizeBox)
				{
					// A stored Minimized state is ignored unless the flag is set.
					if(!(propertyBag.GetValue("WindowState", _form.WindowState) == FormWindowState.Minimized && (!_saveMinimized)))
					{
						_form.WindowState = propertyBag.GetValue("WindowState", _form.WindowState);
					}
				}
			}
		}

		private sealed class FormSerializer : IValueSerializer
		{
			private readonly Boolean _saveMinimizedWindowState;

			public FormSerializer(Boolean saveWindowMinimizedState)
			{
				_saveMinimizedWindowState = saveWindowMinimizedState;
			}

			 IConfigurationValue IValueSerializer.CreateSerializationProxy(object obj)
			{
				Verify.Argument.IsNotNull(obj, "obj");

				// A non-Form object makes this cast throw InvalidCastException.
				return new FormSerializationProxy((Form)obj, _saveMinimizedWindowState);
			}

			bool IValueSerializer.CanCreateObject
			{
				get
				{
					return false;
				}
			}

			object IValueSerializer.CreateObject(PropertyBag propertyBag)
			{
				throw new System.NotSupportedException();
			}

			/// <summary>
			/// Forms have no attribute defaults to apply.
			/// </summary>
			void IValueSerializer.InitObjectDefaults(Object obj)
			{
			}
		}
	}
}
