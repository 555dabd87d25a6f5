// Stand-in for the third-party edit box library: maps its XAML namespace URI to the editors namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors")]
