/*
 * A stock snapshot that is generic over the number type. ProductDetail uses double and
 * StockByLengthDetail uses decimal?, so a quantity can be absent.
 */
namespace Brironix.VelroDex.Common.Objects
{
	/// <summary>
	///     StockDetail gives a snapshot of stock availability.
	/// </summary>
    public class StockDetail<T>
    {
	    /// <summary>
	    /// Leaves PerCode null and every figure at default(T), which is 0 for double and null for
	    /// decimal?.
	    /// </summary>
	    public StockDetail()
	    {
		    
	    }
		
	    /// <summary>
	    /// Arguments are positional and all of type T, so swapping two of them still compiles.
	    /// Callers must follow the order actual, available, onOrder, due, allocated, reserved,
	    /// suspense, thirdParty, awaitingProcessing.
	    /// </summary>
	    public StockDetail(
		    string perCode,
		    T actual,
		    T available,
		    T onOrder,
		    T due,
		    T allocated,
		    T reserved,
		    T suspense,
		    T thirdParty,
		    T awaitingProcessing) : this()
	    {
		    PerCode = perCode;
		    Actual = actual;
		    Available = available;
		    OnOrder = onOrder;
		    Due = due;
		    Allocated = allocated;
		    Reserved = reserved;
		    Suspense = suspense;
		    ThirdParty = thirdParty;
		    AwaitingProcessing = awaitingProcessing;
	    }

        public string PerCode { get; set; }

        public T Actual { get; set; }

        public T Available { get; set; }

        public T OnOrder { get; set; }

        public T Due { get; set; }

        public T Allocated { get; set; }

        public T Reserved { get; set; }

        public T Suspense { get; set; }

        public T ThirdParty { get; set; }

        public T AwaitingProcessing { get; set; }

    }
}
