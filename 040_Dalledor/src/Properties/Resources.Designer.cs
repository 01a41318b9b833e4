namespace Dalledor.Properties
{

	/// <summary>
	/// Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
	/// </summary>
	// Этот класс создан автоматически классом StronglyTypedResourceBuilder
	// с помощью такого средства, как ResGen или Visual Studio.
	// Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
	// с параметром /str или перестройте свой проект VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:АнализироватьНеиспользуемыеЗакрытыеЭлементы", Justification="Доступ к методу с помощью отражения")]
		internal Resources() {
		}
		
		/// <summary>
		/// Возвращает существующий экземпляр ResourceManager, используемый этим классом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dalledor.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		/// Перезаписывает свойство CurrentUICulture текущего потока для всех
		/// обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static global::System.Drawing.Icon _class {
			get {
				object obj = ResourceManager.GetObject("_class", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon _namespace {
			get {
				object obj = ResourceManager.GetObject("_namespace", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon cancel {
			get {
				object obj = ResourceManager.GetObject("cancel", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap check {
			get {
				object obj = ResourceManager.GetObject("check", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon clear {
			get {
				object obj = ResourceManager.GetObject("clear", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap clock {
			get {
				object obj = ResourceManager.GetObject("clock", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap collapse {
			get {
				object obj = ResourceManager.GetObject("collapse", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap Collapse_large {
			get {
				object obj = ResourceManager.GetObject("Collapse_large", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap copy {
			get {
				object obj = ResourceManager.GetObject("copy", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon copy1 {
			get {
				object obj = ResourceManager.GetObject("copy1", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon debug {
			get {
				object obj = ResourceManager.GetObject("debug", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку с адресом электронной почты по умолчанию.
		/// </summary>
		internal static string DEFAULT_EMAIL {
			get {
				return ResourceManager.GetString("DEFAULT_EMAIL", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на &lt;h1&gt;     Пожалуйста, опишите, при каких обстоятельствах произошла ошибка и какие действия выполнялись перед ее появлением.&lt;/br&gt;
		///     &lt;/h1&gt;&lt;hr /&gt;&lt;/br&gt;.
		/// </summary>
		internal static string EMAIL_MESSAGE {
			get {
				return ResourceManager.GetString("EMAIL_MESSAGE", resourceCulture);
			}
		}
		
		internal static global::System.Drawing.Icon error {
			get {
				object obj = ResourceManager.GetObject("error", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon exception {
			get {
				object obj = ResourceManager.GetObject("exception", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap expand {
			get {
				object obj = ResourceManager.GetObject("expand", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap Expand_large {
			get {
				object obj = ResourceManager.GetObject("Expand_large", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon fatal {
			get {
				object obj = ResourceManager.GetObject("fatal", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap file {
			get {
				object obj = ResourceManager.GetObject("file", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon filter {
			get {
				object obj = ResourceManager.GetObject("filter", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap folder {
			get {
				object obj = ResourceManager.GetObject("folder", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon folder1 {
			get {
				object obj = ResourceManager.GetObject("folder1", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_error {
			get {
				object obj = ResourceManager.GetObject("img_error", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_error_small {
			get {
				object obj = ResourceManager.GetObject("img_error_small", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_info {
			get {
				object obj = ResourceManager.GetObject("img_info", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_info_small {
			get {
				object obj = ResourceManager.GetObject("img_info_small", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_trace_small {
			get {
				object obj = ResourceManager.GetObject("img_trace_small", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_warning {
			get {
				object obj = ResourceManager.GetObject("img_warning", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap img_warning_small {
			get {
				object obj = ResourceManager.GetObject("img_warning_small", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon info {
			get {
				object obj = ResourceManager.GetObject("info", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap mail {
			get {
				object obj = ResourceManager.GetObject("mail", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Объект &apos;{0}&apos; не может быть равен null..
		/// </summary>
		internal static string OBJECT_CANNOT_BE_NULL {
			get {
				return ResourceManager.GetString("OBJECT_CANNOT_BE_NULL", resourceCulture);
			}
		}
		
		internal static global::System.Drawing.Icon ok {
			get {
				object obj = ResourceManager.GetObject("ok", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap pause {
			get {
				object obj = ResourceManager.GetObject("pause", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap play {
			get {
				object obj = ResourceManager.GetObject("play", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap refresh {
			get {
				object obj = ResourceManager.GetObject("refresh", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap search {
			get {
				object obj = ResourceManager.GetObject("search", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на String argument &apos;{0}&apos; must not be empty..
		/// </summary>
		internal static string STRING_ARGS_MUST_NOT_BE_EMPTY {
			get {
				return ResourceManager.GetString("STRING_ARGS_MUST_NOT_BE_EMPTY", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на String argument &apos;{0}&apos; must not be empty or white space..
		/// </summary>
		internal static string STRING_ARGS_MUST_NOT_BE_EMPTY_OR_WHITE_SPACE {
			get {
				return ResourceManager.GetString("STRING_ARGS_MUST_NOT_BE_EMPTY_OR_WHITE_SPACE", resourceCulture);
			}
		}
		
		internal static global::System.Drawing.Bitmap TabStrip {
			get {
				object obj = ResourceManager.GetObject("TabStrip", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap uncheck {
			get {
				object obj = ResourceManager.GetObject("uncheck", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Icon warning {
			get {
				object obj = ResourceManager.GetObject("warning", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
	}
}
