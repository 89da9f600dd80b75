using System;
using System.Windows.Markup;

namespace TalleNor.UI.Extensions
{
    /// <summary>
    /// A simple class to provide all of the possible values in an enum
    /// to a binding method such as ItemsSource.
    /// </summary>
    public class EnumBindingExtension : MarkupExtension
    {
        public EnumBindingExtension()
        {
        }

        public EnumBindingExtension(Type enumType)
        {
            EnumType = enumType;
        }

        /// <summary>
        /// Lets XAML pass the type positionally, as {EnumBinding local:SomeEnum}.
        /// </summary>
        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (EnumType == null)
            {
                throw new ArgumentException("The enum type is not set");
            }

            // Enum.GetValues throws ArgumentException when EnumType is not an enum.
            return Enum.GetValues(EnumType);
        }
    }
}
