// Stand-in for Java.Lang (Object, Runtime, Process, ICharSequence, boxed values) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Java.Lang
{
    /// <summary>Base of every platform object; here a plain managed object.</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Always zero here, and the constructor at 244 ignores both its arguments; on a device
        /// this is the JNI handle of the Java peer.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag here; on a device disposing also releases the reference to the Java
        /// peer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }

        public virtual Java.Lang.Class Class => new Java.Lang.Class(GetType());

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(((IValueHolder)value).Value);
        public static explicit operator long(Object value) => Convert.ToInt64(((IValueHolder)value).Value);
        public static explicit operator bool(Object value) => Convert.ToBoolean(((IValueHolder)value).Value);
        public static explicit operator double(Object value) => Convert.ToDouble(((IValueHolder)value).Value);
        public static explicit operator float(Object value) => Convert.ToSingle(((IValueHolder)value).Value);

        /// <summary>Wraps any managed value as a Java object (values already Java objects pass through).</summary>
        public static Object FromObject(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case string s: return new String(s);
                case int i: return new Integer(i);
                case long l: return new Long(l);
                case bool b: return new Boolean(b);
                case double d: return new Double(d);
                case float f: return new Float(f);
                default: return new ManagedWrapper(value);
            }
        }

        /// <summary>Unwraps a value made by FromObject (other objects are returned as they are).</summary>
        public static object ToManaged(Object value)
        {
            return value is IValueHolder holder ? holder.Value : value;
        }
    }

    internal interface IValueHolder
    {
        object Value { get; }
    }

    /// <summary>Holds a managed object as a Java object (what JavaObject wrappers do on a device).</summary>
    public class ManagedWrapper : Object, IValueHolder
    {
        public ManagedWrapper(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; }
        object IValueHolder.Value => Instance;
        public override string ToString() => Instance?.ToString();
        public override bool Equals(object obj) => obj is ManagedWrapper w ? Equals(w.Instance, Instance) : Equals(obj, Instance);
        public override int GetHashCode() => Instance?.GetHashCode() ?? 0;
    }

    public class Class : Object
    {
        public Class(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
        /// <summary>
        /// Gives the .NET full type name here, not a Java class name as on a device.
        /// </summary>
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
    }

    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public sealed class String : Object, ICharSequence, IValueHolder
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        object IValueHolder.Value => _value;
        public int Length() => _value.Length;
        public char CharAt(int index) => _value[index];
        public override string ToString() => _value;
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _value.GetEnumerator();
        public override bool Equals(object obj) => obj is String s ? s._value == _value : obj is string t && t == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public abstract class ValueObject<T> : Object, IValueHolder
    {
        protected ValueObject(T value)
        {
            Value = value;
        }

        public T Value { get; }
        object IValueHolder.Value => Value;
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is ValueObject<T> v ? Equals(v.Value, Value) : obj is T t && Equals(t, Value);
        public override int GetHashCode() => Value.GetHashCode();
    }

    public sealed class Integer : ValueObject<int>
    {
        public Integer(int value) : base(value) { }
        public int IntValue() => Value;
        public static Integer ValueOf(int value) => new Integer(value);
    }

    public sealed class Long : ValueObject<long>
    {
        public Long(long value) : base(value) { }
        public long LongValue() => Value;
    }

    public sealed class Boolean : ValueObject<bool>
    {
        public Boolean(bool value) : base(value) { }
        public bool BooleanValue() => Value;
    }

    public sealed class Double : ValueObject<double>
    {
        public Double(double value) : base(value) { }
        public double DoubleValue() => Value;
    }

    public sealed class Float : ValueObject<float>
    {
        public Float(float value) : base(value) { }
        public float FloatValue() => Value;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _action;

        public Runnable(Action action)
        {
            _action = action;
        }

        public void Run() => _action?.Invoke();
    }

    /// <summary>
    /// Runtime.Exec: the only command served is "logcat" (with or without -d), whose output is the
    /// stand-in's in-memory log (Android.Util.Log). Any other command fails as on a device without it.
    /// </summary>
    public class Runtime : Object
    {
        private static readonly Runtime _runtime = new Runtime();

        public static Runtime GetRuntime() => _runtime;

        public int AvailableProcessors() => System.Environment.ProcessorCount;
        /// <summary>
        /// Reports the memory available to the .NET garbage collector here; on a device this is the
        /// Java heap limit.
        /// </summary>
        public long MaxMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public long TotalMemory() => GC.GetTotalMemory(false);
        public long FreeMemory() => Math.Max(0, MaxMemory() - TotalMemory());
        public void Gc() => GC.Collect();

        public Process Exec(string command)
        {
            var parts = (command ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0 && parts[0] == "logcat")
            {
                return new Process(Android.Util.Log.Dump());
            }
            throw new Java.IO.IOException($"Cannot run program \"{(parts.Length > 0 ? parts[0] : command)}\": error=2, No such file or directory");
        }
    }

    public class Process : Object
    {
        private readonly string _output;

        internal Process(string output)
        {
            _output = output;
            InputStream = new MemoryStream(Encoding.UTF8.GetBytes(output));
            ErrorStream = new MemoryStream();
            OutputStream = new MemoryStream();
        }

        public Stream InputStream { get; }
        public Stream ErrorStream { get; }
        public Stream OutputStream { get; }
        /// <summary>
        /// Both return 0 at once, because the output is already complete in memory; a real process
        /// would block until it ends and give its own exit code.
        /// </summary>
        public int WaitFor() => 0;
        public int ExitValue() => 0;
        public void Destroy() { }
    }

    public class Thread : Object
    {
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static void Gc() => GC.Collect();
    }
}
