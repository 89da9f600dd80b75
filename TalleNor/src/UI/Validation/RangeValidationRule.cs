using System.Windows.Controls;
using System.Windows;
using System.Globalization;


namespace TalleNor.UI.Validation
{
    public class RangeValidationRule : ValidationRule
    {
        private double _min;
        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

        private double _max;
        public double Max
        {
            get { return _max; }
            set { _max = value; }
        }


        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // try to parse double
            double parsdouble = 0;
            // value.ToString() throws if value is null. The text is parsed with the binding's
            // culture.
            if (!double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, cultureInfo, out parsdouble))
                return new ValidationResult(false, "Couldn't parse value");

            // Failed range test
            if (parsdouble < Min || parsdouble > Max)
                return new ValidationResult(false, "Out of range");

            // Validation succeeded
            return new ValidationResult(true, null);
        }

    }
}
