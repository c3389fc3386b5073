using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Input;

#region Behavior Binding Classes
//These are the classes that enable the user to specify the bindings in markup.

namespace BusinessSystemExternalControlsLibrary.AttachedCommandBehavior
{
    /// <summary>
    /// This class holds the attached property that is used for specifying a collection of command behavior bindings in XAML
    /// </summary>
    public class CommandBehaviorCollection
    {
        /// <summary>
        /// Attached property. Setting it runs OnBehaviorsChanged, which wires each binding to the
        /// element it is set on.
        /// </summary>
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorBindingCollection), typeof(CommandBehaviorCollection), new FrameworkPropertyMetadata(null, OnBehaviorsChanged));
        public static BehaviorBindingCollection GetBehaviors(DependencyObject d)
        {
            return (BehaviorBindingCollection)d.GetValue(BehaviorsProperty);
        }
        public static void SetBehaviors(DependencyObject d, BehaviorBindingCollection value)
        {
            d.SetValue(BehaviorsProperty, value);
        }

        /// <summary>
        /// When the behaviors are changed, make sure that all of the added bindings are 
        /// informed about which element they are attached to.  This is done so that command
        /// binding validation logic can be specific to the behavior owner type.
        /// </summary>
        static void OnBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips notifications that report the same collection instance, so only a real
            // replacement disposes the old behaviors and rebinds the new ones.
            if (e.OldValue != e.NewValue)
            {
                BehaviorBindingCollection oldBindings = e.OldValue as BehaviorBindingCollection;
                if (oldBindings != null)
                {
                    // The old behaviors are disposed before the new bindings get their owner. Each
                    // old binding must still have a Behavior here.
                    foreach (var binding in oldBindings)
                    {
                        //clean up the executes logic implementation
                        binding.Behavior.Dispose();
                    }
                }
                BehaviorBindingCollection newBindings = e.NewValue as BehaviorBindingCollection;
                if (newBindings != null)
                {
                    // Owner is only set for bindings that are in the collection when it is
                    // assigned.
                    foreach (var binding in newBindings)
                    {
                        //give the models a reference to the element that implements the behavior
                        binding.Owner = d;
                    }
                }
            }
        }
    }

    /// <summary>
    /// This class defines a collection of command behavior bindings in XAML.
    /// </summary>
    public class BehaviorBindingCollection : FreezableCollection<BehaviorBinding>
    {
    }
}
#endregion

namespace BusinessSystemExternalControlsLibrary.AttachedCommandBehavior
{
    /// <summary>
    /// This class allows delegate to be created for events on controls that take a strongly typed
    /// subclass of EventArgs.  This is needed to bind commands to events since they all have 
    /// a specific subclass for the EventArgs (i.e. MouseButtonEventArgs).
    /// </summary>
    public static class EventHandlerGenerator
    {
        /// <summary>
        /// This method creates a Delegate that binds an event handler to a specific type
        /// </summary>
        public static Delegate CreateDelegate(Type eventHandlerType, MethodInfo methodToInvoke, object methodInvoker)
        {
            //get the invoke method of the eventhandler to get the types
            MethodInfo eventHandlerInvoke = eventHandlerType.GetMethod("Invoke");
            // Only void handlers are allowed, since the generated method returns nothing.
            if (eventHandlerInvoke.ReturnParameter.ParameterType != typeof(void))
            {
                throw new ApplicationException("Delegate has a return type. This only supprts event handlers that are void");
            }

            //get the types
            ParameterInfo[] eventParams = eventHandlerInvoke.GetParameters();
            // Slot 0 is the invoker type; the event parameters follow. For (object sender,
            // MouseButtonEventArgs e) the result is {invoker type, object, MouseButtonEventArgs}.
            Type[] delegateParameters = new Type[eventParams.Length + 1];
            // methodInvoker must be non-null. CreateDelegate later binds it as the first argument,
            // so handlers see only the event parameters.
            delegateParameters[0] = methodInvoker.GetType();
            for (int ctr = 0; ctr < eventParams.Length; ctr++)
            {
                delegateParameters[ctr + 1] = eventParams[ctr].ParameterType;
            }

            //create the dynamic method
            DynamicMethod handler = new DynamicMethod("", null, delegateParameters, typeof(EventHandlerGenerator));

            //Create the il. this is amazingly easy
            //see http://msdn.microsoft.com/msdnmag/issues/05/10/CLRInsideOut/ for information about Reflection.Emit
            ILGenerator il = handler.GetILGenerator();
            // The array has one extra slot. Element 0 stays null and the event arguments fill
            // 1..n, so two event parameters give {null, sender, e}.
            il.Emit(OpCodes.Ldc_I4, eventParams.Length + 1);
            il.Emit(OpCodes.Newarr, typeof(Object)); //an object with all of the parameters
            LocalBuilder locObjectArray = il.DeclareLocal(typeof(Object[]));
            il.Emit(OpCodes.Stloc, locObjectArray);
            for (int ctr = 1; ctr < eventParams.Length + 1; ctr++)
            {
                il.Emit(OpCodes.Ldloc, locObjectArray);
                il.Emit(OpCodes.Ldc_I4, ctr);
                il.Emit(OpCodes.Ldarg, ctr);
                il.Emit(OpCodes.Stelem_Ref);
            }
            // Pushes the argument array, then the invoker, so methodToInvoke receives them in that
            // order as its two arguments.
            il.Emit(OpCodes.Ldloc, locObjectArray);
            il.Emit(OpCodes.Ldarg_0);

            //now make the call. This is the il emit version of method invocation
            il.EmitCall(OpCodes.Call, methodToInvoke, null);
            // Discards whatever methodToInvoke returns. It must therefore leave a value on the
            // stack, or this pop is invalid IL.
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ret);

            //create the delegate
            return handler.CreateDelegate(eventHandlerType, methodInvoker);
        }
    }
}
