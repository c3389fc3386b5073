/*
 * Turns a lambda such as () => this.Name into the name of the property it reads, so a caller can
 * name a property without a string literal; anything other than an instance property access is
 * rejected with ArgumentException.
 */
using System;
using System.Linq.Expressions;
namespace Privevex.Noah.InternalComponents.Generic
{
    public static class PropertyHelper
    {
        //============================================================================================
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body as MemberExpression;

            if (body == null)
            {
                throw new ArgumentException("TODO_Exception_test");
            }

            var property = body.Member as System.Reflection.PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException("Exception_Expression_must_be_Property");
            }

            // GetGetMethod(true) also returns a non-public getter, so a static property with a
            // private get is still rejected.
            if (property.GetGetMethod(true).IsStatic)
            {
                throw new ArgumentException("Exception_PropertyExpression_cannot_be_Static");
            }

            return body.Member.Name;
        }
    }
}
