/*
 * Carries a result value with an optional error, where IsValid means no error is set. It compares
 * and hashes by data and error.
 */
using System;

namespace Ralvevel.Frameworks.Relay
{
    public class Out<T> : IOut<T>, IOut
    {
        public Out(T data = default(T), ObjectError error = null)
        {
            #region Проверка

            DataField = data;
            ErrorField = error;

            #endregion
        }
	    /// <summary>
	    /// A call with one argument binds to this overload, since it has no optional parameters,
	    /// and leaves ErrorField null.
	    /// </summary>
	    public Out(T data)
	    { DataField = data; }

        public T DataField;
        public ObjectError ErrorField;
        Object IOut.Data
        {
            get { return DataField; }
        }
        public Boolean IsValid
        {
            get { return ErrorField == null; }
        }
        public ObjectError Error
        {
            get { return ErrorField; }
            set { ErrorField = value; }
        }
        public T Data
        {
            get { return DataField; }
            set { DataField = value; }
        }
        public override Boolean Equals(Object obj)
        {
            if (Object.ReferenceEquals(obj, null))
                return false;
            if (Object.ReferenceEquals(obj, this))
                return true;
            IOut out_ = obj as IOut;
            if (Object.ReferenceEquals(out_, null))
                return false;
            // Equality is checked against any IOut, so instances of different T can be equal when
            // their data and errors are equal.
            return Object.Equals(DataField, out_.Data) && Object.Equals(ErrorField, out_.Error);
        }
        public override Int32 GetHashCode()
        {
            // Equal instances share the same data and validity, so their hashes agree.
            return (DataField == null ? 0 : DataField.GetHashCode()) | IsValid.GetHashCode();
        }
        public override String ToString()
        {
            // Formats as "[+][data]" when valid, or "[-][data][error]" with an error.
            return "[" + (IsValid ? "+" : "-") + "][" + (Data == null ? "null" : Data.ToString()) + "]" + (Error == null ? "" : "[" + Error.ToString() + "]");
        }
    }
}
