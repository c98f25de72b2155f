/*
 * Abstract base for plugins: subclasses supply descriptions and user interface elements, and the
 * base constructor calls the static constructionHook so a loader can set Parameters and Framework
 * before any subclass constructor body runs.
 */
using System;
using System.Windows;

namespace FrontFace.Plugin
{
	public abstract class Plugin
	{
		public abstract string GetDescription(bool detailed);

		public abstract UIElement GetUserInterface();

		public abstract UIElement GetSettingsUserInterface();

		public Plugin()
		{
			if (constructionHook != null)
				constructionHook(this);
		}

		public Frameworks Framework
		{
			get;
			internal set;
		}

		public string Parameters
		{
			get;
			set;
		}

		public TimeSpan Duration
		{
			get;
			set;
		}

		public bool DisableVisualEffects
		{
			get; 
			set;
		}

		public DateTime LastInteraction
		{
			get;
			set;
		}

		public virtual void Start()
		{ }

		public virtual void Free()
		{ }

		public void PausePlaylist()
		{
			// MaxValue and MinValue act as markers for paused and resumed playback, not as real
			// interaction times.
			LastInteraction = DateTime.MaxValue;
		}

		public void ResumePlaylist()
		{
			LastInteraction = DateTime.MinValue;
		}
		

		internal static Action<Plugin> constructionHook = null;
		internal static bool isLoadingPlugin = false;

	}
}
