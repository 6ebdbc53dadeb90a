// Stand-in for DevExpress Blazor's enums and event/info types (not served here): only the members the client uses.
namespace DevExpress.Blazor;

public enum ButtonRenderStyle { Primary, Secondary, Success, Info, Warning, Danger, Light, Dark, Link }
public enum DataEditorClearButtonDisplayMode { Auto, Never }
public enum NavigationFilterMode { EntireBranch, ParentBranch, Nodes }
public enum ChartExportFormat { Png, Jpeg, Pdf }

public interface IPopupElementInfo { EventCallback CloseCallback { get; } }
public class PopupClosedEventArgs : EventArgs { }
public class MenuItemInfo { public string Text { get; set; } }
public class MenuItemClickEventArgs : EventArgs { public MenuItemInfo ItemInfo { get; set; } }
