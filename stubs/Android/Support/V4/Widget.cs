// Stand-in for the Android support library v4 widgets (DrawerLayout): keeps which drawers are open and tells its listeners.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
    using View = Android.Views.View;

    public partial class DrawerLayout : ViewGroup
    {
        private readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
        private readonly HashSet<int> openDrawers = new HashSet<int>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected DrawerLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);

        public void RemoveDrawerListener(IDrawerListener listener) => listeners.Remove(listener);

        public bool IsDrawerOpen(int gravity) => openDrawers.Contains(Side(gravity));

        public void OpenDrawer(int gravity)
        {
            if (openDrawers.Add(Side(gravity)))
            {
                // When no child has a matching layout_gravity, drawer is null, yet the side is
                // still marked open and listeners receive null. The library's DrawerLayout throws
                // IllegalArgumentException when no drawer view has that gravity.
                var drawer = DrawerView(gravity);
                // Opening and closing happen at once, with no animation. OnDrawerSlide and
                // OnDrawerStateChanged are never called here, unlike the library, which reports
                // slide offsets and state changes while a drawer moves.
                foreach (var listener in listeners.ToArray())
                {
                    listener.OnDrawerOpened(drawer);
                }
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
            }
        }

        public void CloseDrawer(int gravity)
        {
            if (openDrawers.Remove(Side(gravity)))
            {
                var drawer = DrawerView(gravity);
                foreach (var listener in listeners.ToArray())
                {
                    listener.OnDrawerClosed(drawer);
                }
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
            }
        }

        public void CloseDrawers()
        {
            foreach (var side in new List<int>(openDrawers))
            {
                CloseDrawer(side);
            }
        }

        // Start and Left are one side, End and Right the other (left-to-right layout).
        private static int Side(int gravity)
        {
            var g = (GravityFlags)gravity;
            return g == GravityFlags.End || g == GravityFlags.Right ? (int)GravityFlags.Right : (int)GravityFlags.Left;
        }

        private View DrawerView(int gravity)
        {
            foreach (var child in Children)
            {
                if (child.LayoutParameters is LayoutParams p && Side((int)p.Gravity) == Side(gravity) && p.Gravity != GravityFlags.NoGravity)
                {
                    return child;
                }
            }
            return null;
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var @params = new LayoutParams(LayoutDimension(attrs, "layout_width"), LayoutDimension(attrs, "layout_height"));
            var gravity = attrs.GetAttributeValue(Android.Content.Res.ResourceReferences.AndroidNamespace, "layout_gravity");
            @params.Gravity = gravity == "start" || gravity == "left" ? GravityFlags.Left : gravity == "end" || gravity == "right" ? GravityFlags.Right : GravityFlags.NoGravity;
            ReadMargins(attrs, @params);
            return @params;
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }

        public interface IDrawerListener : Android.Runtime.IJavaObject
        {
            void OnDrawerOpened(View drawerView);

            void OnDrawerClosed(View drawerView);

            void OnDrawerSlide(View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }

        public partial class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public partial class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }
    }
}
