// Stands in for part of Mono.Android: the Context, Activity, Application and Bundle the Android head derives from or passes on.
namespace Android.Content
{
    public partial class Context
    {
    }
}

namespace Android.OS
{
    public partial class Bundle
    {
    }
}

namespace Android.App
{
    public partial class Activity : global::Android.Content.Context
    {
        protected virtual void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
        }
    }

    public partial class Application : global::Android.Content.Context
    {
        /// <summary>The application's context, one per process.</summary>
        public static global::Android.Content.Context Context { get; } = new Application();
    }
}
