// Stand-in for DevExpress Blazor's enums and event/info types (not served here): only the members the client uses.
namespace DevExpress.Blazor;

public enum ButtonRenderStyle { Primary, Link }
public enum DataEditorClearButtonDisplayMode { Auto, Never }
public enum NavigationFilterMode { ParentBranch }
public enum ChartExportFormat { Png, Jpeg, Pdf }

public interface IPopupElementInfo { EventCallback CloseCallback { get; } }
public class PopupClosedEventArgs : EventArgs { }
public class MenuItemInfo { public string Text { get; set; } }
public class MenuItemClickEventArgs : EventArgs { public MenuItemInfo ItemInfo { get; set; } }
