// Stand-in for the Android support library v4 (FragmentManager, FragmentTransaction): transactions run at once and move fragments through their lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public partial class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<Fragment> active = new List<Fragment>();
        private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        private readonly List<IOnBackStackChangedListener> backStackListeners = new List<IOnBackStackChangedListener>();
        private int state;
        private int nextBackStackId;

        private readonly FragmentActivity host;

        internal FragmentManager(FragmentActivity host, Fragment parent)
        {
            this.host = host;
            Parent = parent;
        }

        internal FragmentActivity Host => Parent != null ? Parent.Activity : host;

        internal Fragment Parent { get; }

        // The state the host allows its fragments (the activity's, or the parent fragment's).
        internal int HostState
        {
            get => state;
            set => state = value;
        }

        public event EventHandler BackStackChanged;

        public IList<Fragment> Fragments => added.ToList();

        public int BackStackEntryCount => backStack.Count;

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Always false in this stub, so commits are never refused after state is saved. The
        /// support library reports true once the activity has saved its state, and Commit then
        /// throws.
        /// </summary>
        public bool IsStateSaved => false;

        public IBackStackEntry GetBackStackEntryAt(int index) => backStack[index];

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>
        /// Transactions run during commit here, so nothing is ever pending and this always returns
        /// false. The support library runs its queued transactions and returns whether any ran.
        /// </summary>
        public bool ExecutePendingTransactions() => false;

        public Fragment FindFragmentById(int id)
        {
            for (var i = added.Count - 1; i >= 0; i--)
            {
                if (added[i].Id == id)
                {
                    return added[i];
                }
            }
            return active.LastOrDefault(f => f.Id == id);
        }

        public Fragment FindFragmentByTag(string tag)
        {
            if (tag == null)
            {
                return null;
            }
            for (var i = added.Count - 1; i >= 0; i--)
            {
                if (added[i].Tag == tag)
                {
                    return added[i];
                }
            }
            return active.LastOrDefault(f => f.Tag == tag);
        }

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => backStackListeners.Add(listener);

        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => backStackListeners.Remove(listener);

        // Android runs these later; the stand-in pops at once.
        public void PopBackStack() => PopBackStackImmediate();

        public void PopBackStack(string name, int flags) => PopBackStackImmediate(name, flags);

        public void PopBackStack(int id, int flags) => PopBackStackImmediate(id, flags);

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            PopTo(backStack.Count - 1);
            return true;
        }

        public bool PopBackStackImmediate(string name, int flags) => PopBackStackState(name, -1, flags);

        public bool PopBackStackImmediate(int id, int flags)
        {
            if (id < 0)
            {
                throw new Java.Lang.IllegalArgumentException("Bad id: " + id);
            }
            return PopBackStackState(null, id, flags);
        }

        private bool PopBackStackState(string name, int id, int flags)
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            var inclusive = (flags & PopBackStackInclusive) != 0;
            if (name == null && id < 0 && !inclusive)
            {
                PopTo(backStack.Count - 1);
                return true;
            }
            var index = -1;
            if (name != null || id >= 0)
            {
                index = backStack.FindLastIndex(r => name != null ? r.Name == name : r.Id == id);
                if (index < 0)
                {
                    return false;
                }
                if (inclusive)
                {
                    while (index > 0 && (name != null ? backStack[index - 1].Name == name : backStack[index - 1].Id == id))
                    {
                        index--;
                    }
                }
                else
                {
                    index++;
                }
            }
            else
            {
                index = 0;
            }
            if (index >= backStack.Count)
            {
                return false;
            }
            PopTo(index);
            return true;
        }

        private void PopTo(int index)
        {
            for (var i = backStack.Count - 1; i >= index; i--)
            {
                var record = backStack[i];
                backStack.RemoveAt(i);
                record.ExecutePop();
            }
            ReportBackStackChanged();
        }

        internal void PushBackStack(FragmentTransaction record)
        {
            // Ids only grow in this stub. The support library hands out the indices of popped
            // entries again.
            record.Id = nextBackStackId++;
            backStack.Add(record);
            ReportBackStackChanged();
        }

        private void ReportBackStackChanged()
        {
            foreach (var listener in backStackListeners.ToArray())
            {
                listener.OnBackStackChanged();
            }
            BackStackChanged?.Invoke(this, EventArgs.Empty);
        }

        internal List<Fragment> Added => added;

        internal void AddFragment(Fragment fragment)
        {
            if (added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }
            if (!active.Contains(fragment))
            {
                active.Add(fragment);
            }
            added.Add(fragment);
            fragment.IsAdded = true;
            fragment.IsRemoving = false;
            fragment.FragmentManager = this;
            MoveToExpectedState(fragment);
        }

        internal void RemoveFragment(Fragment fragment)
        {
            added.Remove(fragment);
            fragment.IsAdded = false;
            fragment.IsRemoving = true;
            MoveToExpectedState(fragment);
            // As Android: the menu items a removed fragment added go with it.
            if (fragment.HasOptionsMenu && fragment.MenuVisibility)
            {
                Host?.InvalidateOptionsMenu();
            }
        }

        internal void DetachFragment(Fragment fragment)
        {
            if (fragment.IsDetached)
            {
                return;
            }
            fragment.IsDetached = true;
            if (added.Remove(fragment))
            {
                fragment.IsAdded = false;
            }
            MoveToExpectedState(fragment);
        }

        internal void AttachFragment(Fragment fragment)
        {
            if (!fragment.IsDetached)
            {
                return;
            }
            fragment.IsDetached = false;
            if (!added.Contains(fragment))
            {
                added.Add(fragment);
                fragment.IsAdded = true;
            }
            MoveToExpectedState(fragment);
        }

        internal void ShowHide(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
            {
                return;
            }
            fragment.IsHidden = hidden;
            if (fragment.View != null)
            {
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }
            fragment.OnHiddenChanged(hidden);
            if (fragment.HasOptionsMenu)
            {
                Host?.InvalidateOptionsMenu();
            }
        }

        internal void MoveToExpectedState(Fragment fragment)
        {
            var target = state;
            if (fragment.IsRemoving)
            {
                target = Math.Min(target, fragment.BackStackNesting > 0 ? Fragment.Created : Fragment.Initializing);
            }
            if (fragment.IsDetached)
            {
                target = Math.Min(target, Fragment.Created);
            }
            MoveToState(fragment, target);
            if (target == Fragment.Initializing && fragment.IsRemoving)
            {
                active.Remove(fragment);
            }
        }

        // Moves the manager (and every fragment in it) to a new state.
        internal void MoveTo(int newState)
        {
            state = newState;
            foreach (var fragment in active.ToArray())
            {
                MoveToExpectedState(fragment);
            }
        }

        internal void DispatchActivityState(Android.App.ActivityState activityState)
        {
            switch (activityState)
            {
                case Android.App.ActivityState.Created:
                    MoveTo(Fragment.Created);
                    break;
                case Android.App.ActivityState.Started:
                    MoveTo(Fragment.ActivityCreated);
                    MoveTo(Fragment.Started);
                    break;
                case Android.App.ActivityState.Resumed:
                    MoveTo(Fragment.Resumed);
                    break;
                case Android.App.ActivityState.Paused:
                    MoveTo(Fragment.Started);
                    break;
                case Android.App.ActivityState.Stopped:
                    MoveTo(Fragment.ActivityCreated);
                    break;
                case Android.App.ActivityState.Destroyed:
                    MoveTo(Fragment.Initializing);
                    IsDestroyed = true;
                    break;
            }
        }

        private void MoveToState(Fragment f, int newState)
        {
            while (f.State < newState)
            {
                switch (f.State)
                {
                    case Fragment.Initializing:
                        f.Activity = Host;
                        f.ParentFragment = Parent;
                        f.FragmentManager = this;
                        f.OnAttach(Host);
                        (Parent != null ? (Action<Fragment>)Parent.OnAttachFragment : Host.OnAttachFragment)(f);
                        f.OnCreate(null);
                        f.State = Fragment.Created;
                        f.ChildManagerOrNull?.MoveTo(Fragment.Created);
                        break;
                    case Fragment.Created:
                        CreateView(f);
                        // No saved state is ever passed here: every lifecycle call gets a null
                        // bundle, and OnViewStateRestored is never called. The support library
                        // passes saved state and calls OnViewStateRestored after OnActivityCreated
                        // when the fragment has a view.
                        f.OnActivityCreated(null);
                        f.State = Fragment.ActivityCreated;
                        f.ChildManagerOrNull?.MoveTo(Fragment.ActivityCreated);
                        break;
                    case Fragment.ActivityCreated:
                        f.OnStart();
                        f.State = Fragment.Started;
                        f.ChildManagerOrNull?.MoveTo(Fragment.Started);
                        break;
                    case Fragment.Started:
                        f.OnResume();
                        f.State = Fragment.Resumed;
                        f.ChildManagerOrNull?.MoveTo(Fragment.Resumed);
                        break;
                }
            }
            while (f.State > newState)
            {
                switch (f.State)
                {
                    case Fragment.Resumed:
                        f.ChildManagerOrNull?.MoveTo(Fragment.Started);
                        f.OnPause();
                        f.State = Fragment.Started;
                        break;
                    case Fragment.Started:
                        f.ChildManagerOrNull?.MoveTo(Fragment.ActivityCreated);
                        f.OnStop();
                        f.State = Fragment.ActivityCreated;
                        break;
                    case Fragment.ActivityCreated:
                        f.ChildManagerOrNull?.MoveTo(Fragment.Created);
                        f.OnDestroyView();
                        if (f.View?.Parent is ViewGroup container)
                        {
                            container.RemoveView(f.View);
                        }
                        f.View = null;
                        f.State = Fragment.Created;
                        break;
                    case Fragment.Created:
                        f.ChildManagerOrNull?.MoveTo(Fragment.Initializing);
                        // This stub skips OnDestroy for a retained fragment that is being removed.
                        // The support library skips it only for a retained fragment kept across a
                        // configuration change, and calls it when such a fragment is removed.
                        if (!f.RetainInstance || !f.IsRemoving)
                        {
                            f.OnDestroy();
                        }
                        f.OnDetach();
                        f.State = Fragment.Initializing;
                        if (f.IsRemoving)
                        {
                            f.Activity = null;
                            f.ParentFragment = null;
                        }
                        break;
                }
            }
        }

        private void CreateView(Fragment f)
        {
            ViewGroup container = null;
            if (f.Id != 0)
            {
                var found = Parent != null ? Parent.View?.FindViewById(f.Id) : Host.FindViewById(f.Id);
                container = found as ViewGroup;
                if (container == null)
                {
                    throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.Id.ToString("x") + " for fragment " + f);
                }
            }
            var view = f.OnCreateView(f.PerformGetLayoutInflater(), container, null);
            f.View = view;
            if (view != null)
            {
                container?.AddView(view);
                if (f.IsHidden)
                {
                    view.Visibility = ViewStates.Gone;
                }
                f.OnViewCreated(view, null);
            }
        }

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var fragment in added.ToArray())
            {
                if (!fragment.IsHidden && fragment.State >= Fragment.Created)
                {
                    if (fragment.HasOptionsMenu && fragment.MenuVisibility)
                    {
                        fragment.OnCreateOptionsMenu(menu, inflater);
                    }
                    fragment.ChildManagerOrNull?.DispatchCreateOptionsMenu(menu, inflater);
                }
            }
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var fragment in added.ToArray())
            {
                if (!fragment.IsHidden && fragment.State >= Fragment.Created)
                {
                    if (fragment.HasOptionsMenu && fragment.MenuVisibility && fragment.OnOptionsItemSelected(item))
                    {
                        return true;
                    }
                    if (fragment.ChildManagerOrNull?.DispatchOptionsItemSelected(item) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public interface IBackStackEntry : Android.Runtime.IJavaObject
        {
            int Id { get; }

            string Name { get; }
        }

        public interface IOnBackStackChangedListener : Android.Runtime.IJavaObject
        {
            void OnBackStackChanged();
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        public const int TransitNone = 0;
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;

        private readonly FragmentManager manager;
        private readonly List<Op> ops = new List<Op>();
        private bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public int Id { get; internal set; } = -1;

        public string Name { get; private set; }

        public bool AddedToBackStack { get; private set; }

        public bool IsEmpty => ops.Count == 0;

        // Stand-in only: what SetCustomAnimations / SetTransition recorded.
        public int EnterAnimation { get; private set; }

        public int ExitAnimation { get; private set; }

        public int PopEnterAnimation { get; private set; }

        public int PopExitAnimation { get; private set; }

        public int Transition { get; private set; }

        public FragmentTransaction Add(Fragment fragment, string tag) => Do(OpKind.Add, 0, fragment, tag);

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(OpKind.Add, containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(OpKind.Add, containerViewId, fragment, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(OpKind.Replace, containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(OpKind.Replace, containerViewId, fragment, tag);

        public FragmentTransaction Remove(Fragment fragment) => Do(OpKind.Remove, 0, fragment, null);

        public FragmentTransaction Show(Fragment fragment) => Do(OpKind.Show, 0, fragment, null);

        public FragmentTransaction Hide(Fragment fragment) => Do(OpKind.Hide, 0, fragment, null);

        public FragmentTransaction Attach(Fragment fragment) => Do(OpKind.Attach, 0, fragment, null);

        public FragmentTransaction Detach(Fragment fragment) => Do(OpKind.Detach, 0, fragment, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        public FragmentTransaction DisallowAddToBackStack()
        {
            if (AddedToBackStack)
            {
                throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
            }
            return this;
        }

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => SetCustomAnimations(enter, exit, 0, 0);

        /// <summary>
        /// These values are only recorded: this stub never plays the animations or the transition.
        /// The support library runs them as the transaction's fragment views enter and leave.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            EnterAnimation = enter;
            ExitAnimation = exit;
            PopEnterAnimation = popEnter;
            PopExitAnimation = popExit;
            return this;
        }

        public FragmentTransaction SetTransition(int transit)
        {
            Transition = transit;
            return this;
        }

        /// <summary>
        /// The flag is ignored in this stub. The support library uses it to let operations in one
        /// batch be reordered and merged.
        /// </summary>
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        public int Commit() => CommitInternal();

        public int CommitAllowingStateLoss() => CommitInternal();

        /// <summary>
        /// Here CommitNow also runs a transaction that was added to the back stack. In the support
        /// library CommitNow throws for such a transaction.
        /// </summary>
        public void CommitNow() => CommitInternal();

        public void CommitNowAllowingStateLoss() => CommitInternal();

        private FragmentTransaction Do(OpKind kind, int containerViewId, Fragment fragment, string tag)
        {
            if (kind == OpKind.Add || kind == OpKind.Replace)
            {
                if (tag != null)
                {
                    if (fragment.Tag != null && fragment.Tag != tag)
                    {
                        throw new Java.Lang.IllegalStateException("Can't change tag of fragment " + fragment + ": was " + fragment.Tag + " now " + tag);
                    }
                    fragment.Tag = tag;
                }
                if (containerViewId != 0)
                {
                    if (fragment.Id != 0 && fragment.Id != containerViewId)
                    {
                        throw new Java.Lang.IllegalStateException("Can't change container ID of fragment " + fragment);
                    }
                    fragment.Id = containerViewId;
                }
            }
            if (kind == OpKind.Replace && containerViewId == 0)
            {
                throw new Java.Lang.IllegalArgumentException("Must use non-zero containerViewId");
            }
            ops.Add(new Op { Kind = kind, Fragment = fragment, ContainerId = containerViewId });
            return this;
        }

        private int CommitInternal()
        {
            if (committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }
            committed = true;
            if (AddedToBackStack)
            {
                foreach (var op in ops)
                {
                    op.Fragment.BackStackNesting++;
                }
            }
            foreach (var op in ops)
            {
                Execute(op);
            }
            if (AddedToBackStack)
            {
                manager.PushBackStack(this);
                return Id;
            }
            return -1;
        }

        private void Execute(Op op)
        {
            var f = op.Fragment;
            switch (op.Kind)
            {
                case OpKind.Add:
                    manager.AddFragment(f);
                    break;
                case OpKind.Replace:
                    var alreadyAdded = false;
                    foreach (var old in manager.Added.ToArray().Reverse())
                    {
                        if (old.Id != op.ContainerId)
                        {
                            continue;
                        }
                        if (old == f)
                        {
                            alreadyAdded = true;
                            continue;
                        }
                        if (AddedToBackStack)
                        {
                            old.BackStackNesting++;
                        }
                        op.Removed.Add(old);
                        manager.RemoveFragment(old);
                    }
                    if (!alreadyAdded)
                    {
                        manager.AddFragment(f);
                    }
                    else
                    {
                        op.WasAlreadyAdded = true;
                    }
                    break;
                case OpKind.Remove:
                    manager.RemoveFragment(f);
                    break;
                case OpKind.Hide:
                    manager.ShowHide(f, true);
                    break;
                case OpKind.Show:
                    manager.ShowHide(f, false);
                    break;
                case OpKind.Detach:
                    manager.DetachFragment(f);
                    break;
                case OpKind.Attach:
                    manager.AttachFragment(f);
                    break;
            }
        }

        // Undoes the transaction in reverse order, as popping the back stack does.
        internal void ExecutePop()
        {
            foreach (var op in ops.AsEnumerable().Reverse())
            {
                var f = op.Fragment;
                f.BackStackNesting--;
                switch (op.Kind)
                {
                    case OpKind.Add:
                        manager.RemoveFragment(f);
                        break;
                    case OpKind.Replace:
                        if (!op.WasAlreadyAdded)
                        {
                            manager.RemoveFragment(f);
                        }
                        foreach (var old in op.Removed.AsEnumerable().Reverse())
                        {
                            old.BackStackNesting--;
                            manager.AddFragment(old);
                        }
                        break;
                    case OpKind.Remove:
                        manager.AddFragment(f);
                        break;
                    case OpKind.Hide:
                        manager.ShowHide(f, false);
                        break;
                    case OpKind.Show:
                        manager.ShowHide(f, true);
                        break;
                    case OpKind.Detach:
                        manager.AttachFragment(f);
                        break;
                    case OpKind.Attach:
                        manager.DetachFragment(f);
                        break;
                }
            }
        }

        private enum OpKind
        {
            Add,
            Replace,
            Remove,
            Hide,
            Show,
            Detach,
            Attach
        }

        private sealed class Op
        {
            public OpKind Kind;
            public Fragment Fragment;
            public int ContainerId;
            public bool WasAlreadyAdded;
            public readonly List<Fragment> Removed = new List<Fragment>();
        }
    }
}
