/*
 * Multi-binding converter that converts every bound value to a double and folds the resulting
 * array with the operation chosen in MathOperation, which defaults to Add. If any value cannot be
 * converted, the result is null, and conversion back always returns null.
 */
namespace Privevex.Noah.InternalComponents.View.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class MathConverter : DependencyObject, IMultiValueConverter
    {
        //============================================================================================
        
        private static readonly Dictionary<MathOperation, Func<double[], double>> Converters = new Dictionary<MathOperation, Func<double[], double>>
                                                                                                {
                                                                                                    {MathOperation.Add, arr => arr.Aggregate<double, double>(0, (d, d1) => d + d1)},
                                                                                                    {MathOperation.Divide, arr => arr.Skip(1).Aggregate(arr.FirstOrDefault(), (d, d1) => d / d1)},
                                                                                                    {MathOperation.Multiply, arr => arr.Aggregate<double, double>(1, (d, d1) => d * d1)},
                                                                                                    {MathOperation.Subtract, arr => arr.Skip(1).Aggregate(arr.FirstOrDefault(), (d, d1) => d - d1)},
                                                                                                    {MathOperation.Max, arr => arr.Max()},
                                                                                                    {MathOperation.Min, arr => arr.Min()}
                                                                                                };
        
        /// <summary>
        /// MathOperation is registered as a dependency property so it can be set or bound in XAML;
        /// its PropertyMetadata supplies Add when nothing is set.
        /// </summary>
        public static readonly DependencyProperty MathOperationProperty = DependencyProperty.Register(nameof(MathOperation),
                                                                                                      typeof (MathOperation), typeof (MathConverter),
                                                                                                      new PropertyMetadata(MathOperation.Add));
        
        public MathOperation MathOperation
        {
            get { return (MathOperation) GetValue(MathOperationProperty); }
            set { SetValue(MathOperationProperty, value); }
        }
        
        //============================================================================================
        
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var arr = new double[values.Length];

            try
            {
                for(var i = 0; i < values.Length; i++)
                {
                    arr[i] = System.Convert.ToDouble(values[i]);
                }
            }
            catch
            {
                // Any conversion failure, such as a non-numeric string, abandons the whole
                // calculation and returns null rather than skipping that one value.
                return null;
            }
            
            // Subtract and Divide take the first value as the seed and apply the rest in order, so
            // [10, 3, 2] gives 10 - 3 - 2 = 5 and [12, 3, 2] gives 12 / 3 / 2 = 2. Add seeds with
            // 0 and Multiply with 1. With no values, Add, Subtract and Divide give 0 and Multiply
            // gives 1, while Max and Min throw InvalidOperationException.
            return Converters[MathOperation](arr);
        }

        //============================================================================================
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
