/*
 * Holds the figures of one price calculation as a mutable object: three integer prices, a storage
 * size, and four nullable prices that pair a potential value with an actual one for extra storage
 * and for support. Nothing here computes or checks the values. Callers fill the object through the
 * public setters and read the values back unchanged.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Velnelin.Cloud.Common.Public.Model
{
    public class PriceCalculationResult
    {
        /// <summary>
        /// DebuggerBrowsable Never hides each backing field from debugger variable windows, so the
        /// debugger shows the properties instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int monthlyPrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int monthlyPricePerUser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int annualPrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? potentialExtraStoragePrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? actualExtraStoragePrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int storageGB;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? potentialSupportPrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? actualSupportPrice;

        public int MonthlyPrice
        {
            // NoInlining stops the JIT from inlining each accessor, so every read and write stays
            // a real call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.monthlyPrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.monthlyPrice = value;
        }

        /// <summary>
        /// Stored on its own and not derived from MonthlyPrice, so callers must keep the two
        /// consistent.
        /// </summary>
        public int MonthlyPricePerUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.monthlyPricePerUser;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.monthlyPricePerUser = value;
        }

        /// <summary>
        /// Independent of MonthlyPrice as well: setting MonthlyPrice to 10 leaves AnnualPrice at
        /// whatever was last set.
        /// </summary>
        public int AnnualPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.annualPrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.annualPrice = value;
        }

        public int? PotentialExtraStoragePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.potentialExtraStoragePrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.potentialExtraStoragePrice = value;
        }

        public int? ActualExtraStoragePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.actualExtraStoragePrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.actualExtraStoragePrice = value;
        }

        public int StorageGB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.storageGB;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.storageGB = value;
        }

        public int? PotentialSupportPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.potentialSupportPrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.potentialSupportPrice = value;
        }

        public int? ActualSupportPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            get => this.actualSupportPrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            set => this.actualSupportPrice = value;
        }

        /// <summary>
        /// Sets nothing, so a new instance has 0 in every int property and null in every nullable
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public PriceCalculationResult()
        {
        }
    }
}
