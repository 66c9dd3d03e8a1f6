/*
 * Converts one value between a .NET object and an XML-RPC value element. The constructor picks a
 * tag from the runtime type and stores arrays and dictionaries as ArrayContent and StructContent
 * wrappers. Each typed property returns null unless its tag is the current one, so XmlSerializer
 * omits the null elements and writes a single child. On reading, the setter of whichever child
 * element is present sets the tag and parses the text. Value then turns the wrappers back into
 * plain arrays and dictionaries.
 */
using System;
using System.Collections.Generic;

namespace XmlRpcProxy
{
    /// <summary>
    /// One member for each typed property; it decides which of them returns non-null.
    /// </summary>
    public enum ValueDataType
    {
        StringType,
        IntType,
        DateTimeType,
        BooleanType,
        Base64Type,
        ArrayType,
        StructType
    }

    /// <summary>
    /// Describes any value used in XML-RPC method invocations.
    /// </summary>
    public class ValueContent
    {
        private object _value;
        /// <summary>
        /// Set by the constructor, or by whichever setter ran last during deserialization.
        /// </summary>
        private ValueDataType _valueType;

        public ValueContent(): this(null)
        {
        }

        /// <summary>
        /// The runtime type picks the tag. Anything unmatched, including null, long, double and
        /// string, is tagged as a string and written through ToString, null as an empty string.
        /// </summary>
        public ValueContent(object value)
        {
            _value = value;

            if (value is Int32)
            {
                _valueType = ValueDataType.IntType;
            } else if (value is DateTime)
            {
                _valueType = ValueDataType.DateTimeType;
            } else if (value is Boolean)
            {
                _valueType = ValueDataType.BooleanType;
            } else if (value is byte[])
            {
                _valueType = ValueDataType.Base64Type;
            } else if (value is object[])
            {
                _valueType = ValueDataType.ArrayType;
                // The wrapper is stored instead of the raw array so that ArrayValue can hand it to
                // the serializer.
                _value = new ArrayContent((object[]) value);
            } else if (value is IDictionary<string, object>)
            {
                _valueType = ValueDataType.StructType;
                _value = new StructContent((IDictionary<string, object>) value);
            } else
            {
                _valueType = ValueDataType.StringType;
            }
        }

        /// <summary>
        /// Represents a String value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("string")]
        public string StringValue
        {
            get
            {
                if (_valueType != ValueDataType.StringType)
                    return null;
                // A null value still yields an empty string rather than null, so an empty string
                // element is written and not omitted.
                return _value == null ? String.Empty : _value.ToString();
            }
            set
            {
                _valueType = ValueDataType.StringType;
                _value = value.ToString();
            }
        }

        /// <summary>
        /// Represents an Integer value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("int")]
        public String IntValue
        {
            get
            {
                if (_valueType != ValueDataType.IntType)
                    return null;
                // Invariant culture keeps the text in plain digits with a leading minus sign,
                // whatever the current culture is.
                return ((int)_value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set { 
                _valueType = ValueDataType.IntType;
                // Text outside the Int32 range, such as 2147483648, throws OverflowException.
                _value = Int32.Parse(value);
            }
        }

        /// <summary>
        /// Represents a DateTime value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("dateTime.iso8601")]
        public string DateTimeValue
        {
            get
            {
                if (_valueType != ValueDataType.DateTimeType)
                    return null;
                // Writes the compact date, a literal T and 24-hour time; fractional seconds and
                // the DateTime kind are not written.
                return ((DateTime)_value).ToString("yyyyMMddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            set { 
                _valueType = ValueDataType.DateTimeType; 
                // Only this exact pattern parses; a dashed date or a zone suffix throws
                // FormatException.
                _value = DateTime.ParseExact(value, "yyyyMMddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Represents a Boolean value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("boolean")]
        public string BooleanValue
        {
            get
            {
                if (_valueType != ValueDataType.BooleanType)
                    return null;
                // Written as 1 or 0, the protocol's boolean form.
                return (bool)_value ? "1" : "0";
            }
            set { 
                _valueType = ValueDataType.BooleanType; 
                // Accepts "1" or "0", the protocol's form, or "true" or "false" in any case. Any
                // other text throws FormatException.
                _value = value == "1" || (value != "0" && Boolean.Parse(value));
            }
        }

        /// <summary>
        /// Represents a Base64 value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("base64")]
        public byte[] Base64Value
        {
            // XmlSerializer writes a byte array as base64 text and decodes it on read.
            get
            {
                if (_valueType != ValueDataType.Base64Type)
                    return null;
                return (byte[])_value;
            }
            set { 
                _valueType = ValueDataType.Base64Type; 
                _value = value;
            }
        }

        /// <summary>
        /// Represents an Array value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("array")]
        public ArrayContent ArrayValue
        {
            get
            {
                if (_valueType != ValueDataType.ArrayType)
                    return null;
                // Returns the stored wrapper itself, so the serializer recurses into its data
                // element.
                return (ArrayContent) _value;
            }
            set { 
                _valueType = ValueDataType.ArrayType; 
                _value = value;
            }
        }

        /// <summary>
        /// Represents a Struct value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("struct")]
        public StructContent StructValue
        {
            get
            {
                if (_valueType != ValueDataType.StructType)
                    return null;
                // Returns the stored wrapper, which the serializer writes as repeated member
                // elements.
                return (StructContent)_value;
            }
            set
            {
                _valueType = ValueDataType.StructType;
                _value = value;
            }
        }

        /// <summary>
        /// Gets the underlying value.
        /// </summary>
        /// <value>The value.</value>
        [System.Xml.Serialization.XmlIgnore]
        public object Value
        {
            get
            {
                // Wrappers are converted back to a new object array or dictionary on every read,
                // while other values come back as stored; a value built from int 5 returns a boxed
                // 5, and one built from null returns null even though StringValue reports an empty
                // string.
                switch (_valueType)
                {
                    case ValueDataType.ArrayType:
                        return ((ArrayContent)_value).Value;
                    case ValueDataType.StructType:
                        return ((StructContent)_value).Value;
                    default:
                        return _value;
                }
            }
        }
    }
}
