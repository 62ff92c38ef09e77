/*
 * Exception raised by rate calculations that can also carry the time span, rate group and amount
 * involved. Each constructor sets only the values it receives; the others keep their defaults of
 * DateTime.MinValue, zero or null.
 */
using System;



namespace KioskCore
{
    [Serializable()]
    public class RateException : Exception
    {
        #region Properties
        private readonly DateTime _startTime;
        private readonly DateTime _endTime;
        private readonly decimal _amount;
        private readonly ushort? _rateGroup;
        public DateTime StartTime
        {
            get { return _startTime; }
        }
        public DateTime EndTime
        {
            get { return _endTime; }
        }
        public decimal Amount
        {
            get { return _amount; }
        }
        public ushort? RateGroup
        {
            get { return _rateGroup; }
        }
        #endregion

        /// <summary>
        /// The name is appended straight after "Error with rate", so RateCalc's call yields "Error
        /// with rateundefined(No valid Rates Found)".
        /// </summary>
        public RateException(string rateName, string message)
            : base("Error with rate" + rateName + "(" + message + ")")
        {

        }

        public RateException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// EndTime stays at DateTime.MinValue with this overload.
        /// </summary>
        public RateException(DateTime start, ushort? group, string message)
            : base(message)
        {
            _startTime = start;
            _rateGroup = group;
        }

        public RateException(DateTime start, DateTime end, ushort? group, string message)
            : base(message)
        {
            _startTime = start;
            _endTime = end;
            _rateGroup = group;
        }

        /// <summary>
        /// Only this overload records Amount.
        /// </summary>
        public RateException(DateTime start, DateTime end, ushort? group, decimal amount, string message)
            : base(message)
        {
            _startTime = start;
            _endTime = end;
            _rateGroup = group;
            _amount = amount;

        }
    }
}
