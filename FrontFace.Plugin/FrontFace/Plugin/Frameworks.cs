/*
 * Names the two frameworks a plugin instance can be assigned to.
 */
using System.Windows;

namespace FrontFace.Plugin
{
	public enum Frameworks
	{
		FrontFaceForPublicDisplays,
		FrontFaceForTouchKiosks
	}
}
