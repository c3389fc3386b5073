/*
 * Base for objects that raise INotifyPropertyChanged. The expression overload resolves the
 * property name through PropertyHelper and passes it to the string overload, which is the only
 * place the event is raised.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Privevex.Noah.InternalComponents.Generic;

namespace Privevex.Noah.InternalComponents.Implementation
{
    public class NotificationBase : INotifyPropertyChanged
    {
        //============================================================================================
        public event PropertyChangedEventHandler PropertyChanged;
        //============================================================================================
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.OnPropertyChanged(PropertyHelper.GetPropertyName(propertyExpression));
        }
        //============================================================================================
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when nothing is subscribed, and it reads the
            // handler only once.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
