/*
 * Declares the two command bar styles: menu and toolbar.
 */
using System.Windows.Forms;

namespace Reflector.UserInterface
{
	public enum CommandBarStyle
	{
		Menu,
		ToolBar
	}
}
