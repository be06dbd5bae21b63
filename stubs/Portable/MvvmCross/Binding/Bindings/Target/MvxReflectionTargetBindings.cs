// Stand-in for MvvmCross (MvvmCross.Binding.Bindings.Target): only the members WELVIZO calls.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target
{
    // A public property set by reflection; an "<Name>Changed" event on the target makes it two-way.
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly PropertyInfo _targetPropertyInfo;
        private readonly EventInfo _changedEvent;
        private Delegate _changedHandler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target)
        {
            _targetPropertyInfo = targetPropertyInfo;
            _changedEvent = target.GetType().FindEventInfo(targetPropertyInfo.Name + "Changed");
        }

        public override Type TargetType => _targetPropertyInfo.PropertyType;

        public override MvxBindingMode DefaultMode => _changedEvent != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (_targetPropertyInfo.CanWrite)
            {
                _targetPropertyInfo.SetValue(target, value);
            }
        }

        public override void SubscribeToEvents()
        {
            if (_changedEvent != null && _changedHandler == null)
            {
                _changedHandler = MvxEventHandlerFactory.Create(_changedEvent.EventHandlerType, () => FireValueChanged(_targetPropertyInfo.GetValue(Target)));
                _changedEvent.AddEventHandler(Target, _changedHandler);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_changedHandler != null)
            {
                _changedEvent.RemoveEventHandler(Target, _changedHandler);
                _changedHandler = null;
            }
        }
    }

    // A public event: each time it fires, the bound ICommand runs if it can execute.
    public class MvxEventHandlerEventInfoTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _targetEventInfo;
        private Delegate _handler;
        private ICommand _currentCommand;

        public MvxEventHandlerEventInfoTargetBinding(object target, EventInfo targetEventInfo)
            : base(target)
        {
            _targetEventInfo = targetEventInfo;
            _handler = MvxEventHandlerFactory.Create(targetEventInfo.EventHandlerType, OnEvent);
            targetEventInfo.AddEventHandler(target, _handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value) => _currentCommand = value as ICommand;

        private void OnEvent()
        {
            if (_currentCommand != null && _currentCommand.CanExecute(null))
            {
                _currentCommand.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_handler != null)
            {
                _targetEventInfo.RemoveEventHandler(Target, _handler);
                _handler = null;
            }
        }
    }

    public static class MvxEventHandlerFactory
    {
        // A delegate of any event handler type that ignores its arguments and runs the action.
        public static Delegate Create(Type handlerType, Action action)
        {
            var parameters = handlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var body = Expression.Invoke(Expression.Constant(action));
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }
}
