/*
 * JSON and XML string conversion helpers. The JSON methods omit nulls on output and route decimal
 * and nullable decimal values through DecimalConverter, and JSON floats are read as decimal, which
 * avoids a detour through double. The XML methods reuse one XmlSerializer per target type, cached
 * in a static thread-safe dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace Velnelin.Cloud.Common.Public
{
    public static class NoahDataSerializationExtensions
    {
        /// <summary>
        /// Keyed by the generic type argument, not by the runtime type of the object being
        /// serialized.
        /// </summary>
        static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        public static string JsonSerializeData( this object o )
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = new List<JsonConverter>() { new DecimalConverter() }
            };

            var serialized = JsonConvert.SerializeObject( o, settings );
            return serialized;
        }

        public static T JsonDeserializeData<T>( this string o ) where T : class
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = new List<JsonConverter>() { new DecimalConverter() },
                FloatParseHandling = FloatParseHandling.Decimal
            };

            var deserialized = JsonConvert.DeserializeObject<T>( o, settings );
            return deserialized as T;
        }

        public static T XmlDeserialize<T>( this string o )
        {
            // GetOrAdd receives an already built serializer, so a new one is constructed on every
            // call; only the first one for each type is stored and used.
            var serializer = Serializers.GetOrAdd( typeof( T ), new XmlSerializer( typeof( T ) ) );
            using( var reader = new StringReader( o ) )
            {
                return (T) serializer.Deserialize( reader );
            }
        }

        public static string XmlSerialize<T>( this object o )
        {
            // Uses T's serializer, so o must be assignable to T or Serialize throws.
            var serializer = Serializers.GetOrAdd( typeof( T ), new XmlSerializer( typeof( T ) ) );
            using( var writer = new StringWriter() )
            {
                serializer.Serialize( writer, o );
                return writer.ToString();
            }
        }

        /// <summary>
        /// Converts JSON numbers and numeric strings to decimal with the invariant culture, so
        /// "1.5" reads as 1.5 in any locale.
        /// </summary>
        internal class DecimalConverter : JsonConverter
        {
            public override bool CanConvert( Type objectType )
            {
                return objectType == typeof( decimal ) || objectType == typeof( decimal? );
            }

            public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
            {
                // A JSON null yields null, which suits decimal? properties; for a plain decimal
                // the serializer rejects it.
                if( reader.TokenType == JsonToken.Null )
                {
                    return null;
                }

                var result = Convert.ToDecimal( reader.Value, CultureInfo.InvariantCulture );

                return result;
            }

            public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
            {
                writer.WriteValue( value );
            }
        }
    }
}
