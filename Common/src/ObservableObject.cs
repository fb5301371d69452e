/*
 * A base class that raises PropertyChanged, taking the property name either from the caller or
 * from a lambda such as () => Title.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, the compiler fills in the name of the calling member.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            // Only a direct member access works, because the body is cast to MemberExpression: ()
            // => A.B.C names C, while () => x + 1 throws.
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
