/*
 * Plain holder that pairs a menu item with a priority and a category string.
 */
using GTA;

public class MainMenuItem
{
	public IMenuItem menuItem;

	public int priority;

	public string category;
}
