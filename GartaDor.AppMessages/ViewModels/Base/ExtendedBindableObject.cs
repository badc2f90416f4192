/*
 * Lets subclasses raise a property change by naming the property in a lambda such as () => Name,
 * so the name is checked at compile time rather than typed as a string.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels.Base
{
    public class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(System.Linq.Expressions.Expression expression)
        {
            MemberExpression memberExpression;
            LambdaExpression lambda = (LambdaExpression)expression;
            // A body wrapped in a conversion node is unwrapped first; a body that is not a member
            // access throws InvalidCastException.
            if (lambda.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambda.Body).Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambda.Body;
            }

            return memberExpression.Member;
        }
    }
}
