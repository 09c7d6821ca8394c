// Stand-in for the SIMPL+ runtime (Crestron.Logos.SplusObjects / SplusLibrary): the host that
// loads a SIMPL+ user module. Only what the module calls, plus the host side: set a parameter,
// push or release a digital input, set an analog or serial input by join, and watch outputs.
// Each input event runs on its own thread, as on a processor.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII
    }

    public delegate object InputChangeHandler(object eventInfo);

    public delegate void WaitFunction(object stateInfo);

    /// <summary>Raised for every output write: digital, or analog/serial (one join space).</summary>
    public delegate void OutputChangedHandler(bool digital, uint join, string value);

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    public class SignalEventArgs : EventArgs
    {
        public readonly uint Join;

        public SignalEventArgs(uint join)
        {
            Join = join;
        }
    }

    public class InputChangeHandlerWrapper
    {
        public readonly InputChangeHandler Handler;
        public readonly bool Flag;

        public InputChangeHandlerWrapper(InputChangeHandler handler, bool flag)
        {
            Handler = handler;
            Flag = flag;
        }
    }

    /// <summary>The handlers of one input edge.</summary>
    public class InputHandlerList
    {
        private readonly List<InputChangeHandlerWrapper> handlers = new List<InputChangeHandlerWrapper>();

        public void Add(InputChangeHandlerWrapper wrapper)
        {
            handlers.Add(wrapper);
        }

        /// <summary>Each handler runs on its own thread.</summary>
        internal void Raise(uint join)
        {
            foreach (var wrapper in handlers)
            {
                var handler = wrapper.Handler;
                new Thread(() => handler(new SignalEventArgs(join))) { IsBackground = true }.Start();
            }
        }
    }

    public class JoinList<T>
    {
        private readonly Dictionary<uint, T> items = new Dictionary<uint, T>();

        public void Add(uint join, T item)
        {
            items[join] = item;
        }

        public bool TryGet(uint join, out T item)
        {
            return items.TryGetValue(join, out item);
        }
    }

    public abstract class SplusSignal
    {
        public readonly uint Join;
        protected readonly SplusObject Owner;

        protected SplusSignal(uint join, SplusObject owner)
        {
            Join = join;
            Owner = owner;
        }
    }

    public class DigitalInput : SplusSignal
    {
        public readonly InputHandlerList OnDigitalPush = new InputHandlerList();
        public readonly InputHandlerList OnDigitalRelease = new InputHandlerList();

        public DigitalInput(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public ushort Value { get; internal set; }
    }

    public class AnalogInput : SplusSignal
    {
        public readonly InputHandlerList OnAnalogChange = new InputHandlerList();

        public AnalogInput(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public ushort UshortValue { get; internal set; }
    }

    public class StringInput : SplusSignal
    {
        public readonly InputHandlerList OnSerialChange = new InputHandlerList();
        private readonly int maxLength;
        internal string Text = string.Empty;

        public StringInput(uint join, int maxLength, SplusObject owner) : base(join, owner)
        {
            this.maxLength = maxLength;
        }

        internal void Set(string text)
        {
            Text = text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public string ToSimplSharpString()
        {
            return Text;
        }
    }

    public class StringParameter : SplusSignal
    {
        internal string Text = string.Empty;

        public StringParameter(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public string ToSimplSharpString()
        {
            return Text;
        }
    }

    public class DigitalOutput : SplusSignal
    {
        public DigitalOutput(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public ushort Value
        {
            set { Owner.RaiseOutput(true, Join, value.ToString()); }
        }
    }

    public class AnalogOutput : SplusSignal
    {
        public AnalogOutput(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public ushort Value
        {
            set { Owner.RaiseOutput(false, Join, value.ToString()); }
        }
    }

    public class StringOutput : SplusSignal
    {
        public StringOutput(uint join, SplusObject owner) : base(join, owner)
        {
        }

        public void UpdateValue(CrestronString value)
        {
            Owner.RaiseOutput(false, Join, value.ToString());
        }
    }

    public class CrestronString
    {
        private string text;

        public CrestronString(CrestronStringEncoding encoding, int capacity, SplusObject owner)
        {
            text = string.Empty;
        }

        private CrestronString(string text)
        {
            this.text = text;
        }

        public static implicit operator CrestronString(string text)
        {
            return new CrestronString(text ?? string.Empty);
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>A pending wait of a module, fired once after its ticks of 10 ms.</summary>
    public class Wait
    {
        private readonly SplusObject owner;
        internal readonly string Label;
        internal Timer Timer;

        internal Wait(SplusObject owner, string label)
        {
            this.owner = owner;
            Label = label;
        }

        public void RemoveFromList()
        {
            owner.RemoveWait(this);
        }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner)
        {
        }

        public void PopulateCustomAttributeList(bool flag)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int index, bool flag1, bool flag2)
        {
        }
    }

    public class SocketInfo
    {
        public SocketInfo(int count, SplusObject owner)
        {
        }

        public string ResolveHostName(string host)
        {
            return host;
        }
    }

    public static class InitialParametersClass
    {
        public static Func<string, string> ResolveHostName;
    }

    public abstract class SplusObject
    {
        protected readonly JoinList<DigitalInput> m_DigitalInputList = new JoinList<DigitalInput>();
        protected readonly JoinList<DigitalOutput> m_DigitalOutputList = new JoinList<DigitalOutput>();
        protected readonly JoinList<AnalogInput> m_AnalogInputList = new JoinList<AnalogInput>();
        protected readonly JoinList<AnalogOutput> m_AnalogOutputList = new JoinList<AnalogOutput>();
        protected readonly JoinList<StringInput> m_StringInputList = new JoinList<StringInput>();
        protected readonly JoinList<StringOutput> m_StringOutputList = new JoinList<StringOutput>();
        protected readonly JoinList<StringParameter> m_ParameterList = new JoinList<StringParameter>();
        private readonly Dictionary<string, Wait> waits = new Dictionary<string, Wait>();

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
        {
        }

        /// <summary>
        /// Held only in memory in this stub, so nothing survives a restart of the host, whereas on
        /// a processor a module's nonvolatile variables keep their values across a restart.
        /// </summary>
        public SplusStructureBase NVRAM { get; set; }

        /// <summary>Host side: every output write of the module.</summary>
        public event OutputChangedHandler OutputChanged;

        public virtual object FunctionMain(object obj)
        {
            return obj;
        }

        public virtual void LogosSplusInitialize()
        {
        }

        public virtual void LogosSimplSharpInitialize()
        {
        }

        public void SetParameter(uint join, string value)
        {
            m_ParameterList.TryGet(join, out var parameter);
            parameter.Text = value;
        }

        public void PushDigital(uint join)
        {
            m_DigitalInputList.TryGet(join, out var input);
            input.Value = 1;
            input.OnDigitalPush.Raise(join);
        }

        public void ReleaseDigital(uint join)
        {
            m_DigitalInputList.TryGet(join, out var input);
            input.Value = 0;
            input.OnDigitalRelease.Raise(join);
        }

        /// <summary>Sets an analog input, or a serial input, at an analog/serial join.</summary>
        public void SetAnalogSerial(uint join, string value)
        {
            if (m_AnalogInputList.TryGet(join, out var analog))
            {
                analog.UshortValue = ushort.Parse(value);
                analog.OnAnalogChange.Raise(join);
            }
            else if (m_StringInputList.TryGet(join, out var serial))
            {
                serial.Set(value);
                serial.OnSerialChange.Raise(join);
            }
            else
            {
                throw new ArgumentException("no analog or serial input at join " + join);
            }
        }

        internal void RaiseOutput(bool digital, uint join, string value)
        {
            var handler = OutputChanged;
            if (handler != null)
            {
                handler(digital, join, value);
            }
        }

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args)
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusThreadStartCode(Wait wait)
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode()
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusFunctionMainStartCode()
        {
            return new SplusExecutionContext();
        }

        protected void ObjectCatchHandler(Exception ex)
        {
            Crestron.SimplSharp.ErrorLog.Error("SIMPL+ module exception: {0}", ex);
        }

        protected void ObjectFinallyHandler(SignalEventArgs args)
        {
        }

        protected void ObjectFinallyHandler()
        {
        }

        /// <summary>Schedules a labelled wait in 10 ms ticks; a label already pending is not scheduled again.</summary>
        protected void CreateWait(string label, int ticks, WaitFunction callback)
        {
            lock (waits)
            {
                if (waits.ContainsKey(label))
                {
                    return;
                }
                var wait = new Wait(this, label);
                waits[label] = wait;
                wait.Timer = new Timer(state => callback(wait), null, ticks * 10, Timeout.Infinite);
            }
        }

        internal void RemoveWait(Wait wait)
        {
            lock (waits)
            {
                waits.Remove(wait.Label);
            }
            wait.Timer.Dispose();
        }
    }
}

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value)
        {
            return value != 0;
        }

        /// <summary>Waits the given number of 10 ms ticks.</summary>
        public static void Delay(int ticks)
        {
            System.Threading.Thread.Sleep(ticks * 10);
        }

        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}

// The module imports these namespaces and uses nothing from them; a namespace needs one type to
// exist in an assembly.
namespace Crestron.SimplSharpPro
{
    public static class ProNamespace
    {
    }
}

namespace Crestron.SimplSharpPro.CrestronThread
{
    public static class ThreadNamespace
    {
    }
}

namespace Crestron.SimplSharpPro.Diagnostics
{
    public static class DiagnosticsNamespace
    {
    }
}

namespace Crestron.SimplSharpPro.DeviceSupport
{
    public static class DeviceSupportNamespace
    {
    }
}
