// Stand-in for MvvmCross (MvvmCross.Binding.BindingContext): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings;
using MvvmCross.Converters;
using MvvmCross.Exceptions;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);

        // Shaped by the callers: a set for another owner (a view holder), bound in its context.
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this IMvxBindingContextOwner owner, TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);

        public static void ClearBindings(this IMvxBindingContextOwner owner, object target)
            => owner.BindingContext.ClearBindings(target);
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _bindingContextOwner;
        private readonly List<IMvxApplicableBinding> _descriptions = new List<IMvxApplicableBinding>();

        public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
        {
            _bindingContextOwner = bindingContextOwner;
        }

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => Bind(_bindingContextOwner);

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_bindingContextOwner, childTarget);
            _descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
            {
                description.Apply();
            }

            _descriptions.Clear();
        }
    }

    public interface IMvxApplicableBinding
    {
        void Apply();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxApplicableBinding
        where TTarget : class
    {
        private readonly IMvxBindingContextOwner _bindingContextOwner;
        private readonly TTarget _target;
        private readonly MvxBindingDescription _description = new MvxBindingDescription();
        private bool _applied;

        public MvxFluentBindingDescription(IMvxBindingContextOwner bindingContextOwner, TTarget target)
        {
            _bindingContextOwner = bindingContextOwner;
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        // Also takes a naming extension method, e.g. For(v => v.BindTextFormatted()).
        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
            => For(targetPropertyPath.Body is MethodCallExpression
                ? (string)targetPropertyPath.Compile()(_target)
                : MvxPropertyPath.FromExpression(targetPropertyPath.Body));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            _description.SourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
            => To(MvxPropertyPath.FromExpression(sourceProperty.Body));

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);

        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            var converter = Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(converterName);
            if (converter == null)
            {
                Trace.TraceError("Binding: value converter not found: " + converterName);
            }

            return WithConversion(converter, converterParameter);
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _description.Converter = converter;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter
            => WithConversion((IMvxValueConverter)Activator.CreateInstance(typeof(TValueConverter)), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallbackValue)
        {
            _description.FallbackValue = fallbackValue;
            return this;
        }

        public void Apply()
        {
            if (_applied)
            {
                return;
            }

            _applied = true;
            if (_description.TargetName == null)
            {
                _description.TargetName = Mvx.IoCProvider.Resolve<IMvxBindingNameLookup>().DefaultFor(_target.GetType())
                    ?? throw new MvxException("No default binding target name for " + _target.GetType().Name);
            }

            var binding = new MvxFullBinding(_target, _description);
            _bindingContextOwner.BindingContext.RegisterBinding(_target, binding);
        }
    }

    public static class MvxPropertyPath
    {
        // x => x.Item.Name gives "Item.Name"; x => x gives "".
        public static string FromExpression(Expression body)
        {
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            var names = new List<string>();
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }

            // Only plain member access is walked here. MvvmCross's own expression parser also
            // accepts indexers such as x => x.Items[0] and turns them into bracketed path steps.
            // This stub rejects them with an ArgumentException.
            if (!(body is ParameterExpression))
            {
                throw new ArgumentException("Binding expressions may only walk properties: " + body);
            }

            return string.Join(".", names);
        }
    }
}
