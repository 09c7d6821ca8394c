/*
 * Hosts the Apple TV user module as a SIMPL program would, so its signals can be driven by name.
 * The constructor reads the module's literal constant fields by reflection and builds two tables:
 * input names to their kind and join number, and output kind-plus-join keys to names. It then
 * subscribes to the module's output callback. Start must run once before Execute, which turns text
 * commands into digital or analog/serial calls on the module. OnOutput maps each callback back to
 * a name, records the value in Outputs and raises OutputChanged only when the value differs from
 * the last one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Crestron.Logos.SplusObjects;
using UserModule_APPLE_TV_CLIENT__ZENVATIX__V2_50;

namespace SimplProgram
{
    /// <summary>
    /// The host's part of a SIMPL program: creates the Apple TV user module, starts it, and drives
    /// its signals by the names of the module's join constants (NAVUP, SETPOSITION#, KEYBOARDTEXT$).
    /// </summary>
    public class SimplHost
    {
        private readonly UserModuleClass_APPLE_TV_CLIENT__ZENVATIX__V2_50 module;
        /// <summary>
        /// Input name to (kind, join); for example, a literal "NAVUP__DigitalInput__" with value 5
        /// yields inputs["NAVUP"] = ("DigitalInput", 5). Lookups are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, (string Kind, uint Join)> inputs = new Dictionary<string, (string, uint)>();
        /// <summary>
        /// Keyed by kind text plus join, such as "DigitalOutput7", because outputs are reported by
        /// kind and join only. OnOutput rebuilds the same key.
        /// </summary>
        private readonly Dictionary<string, string> outputNames = new Dictionary<string, string>();
        private readonly string appleTvName;

        /// <summary>The last value written to each output, by name.</summary>
        public readonly ConcurrentDictionary<string, string> Outputs = new ConcurrentDictionary<string, string>();

        /// <summary>Every output change, as (name, value).</summary>
        public event Action<string, string> OutputChanged;

        public SimplHost(string appleTvName)
        {
            this.appleTvName = appleTvName;
            module = new UserModuleClass_APPLE_TV_CLIENT__ZENVATIX__V2_50("ATVCLIENT", "S-1", CrestronStringEncoding.eEncodingASCII);
            var constants = typeof(UserModuleClass_APPLE_TV_CLIENT__ZENVATIX__V2_50)
                .GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral);
            foreach (var field in constants)
            {
                // The replacements run before the split, so the $ and # suffixes stay on the name
                // part. Every literal must give at least two parts, or parts[1] throws.
                var parts = field.Name.Replace("__POUND__", "#").Replace("__DOLLAR__", "$").Split(new[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                // The unboxing cast requires each literal to be a uint constant.
                var join = (uint)field.GetValue(null);
                if (parts[1].EndsWith("Output"))
                {
                    outputNames[parts[1] + join] = parts[0];
                }
                else
                {
                    inputs[parts[0]] = (parts[1], join);
                }
            }
            // Subscribed only after both tables are filled, so OnOutput's lookups can succeed.
            module.OutputChanged += OnOutput;
        }

        /// <summary>The three initialise steps of the host, with APPLETVNAME set.</summary>
        public void Start()
        {
            module.LogosSplusInitialize();
            // Throws KeyNotFoundException if the module has no APPLETVNAME constant. The name is
            // set between the two initialise calls and before FunctionMain.
            module.SetParameter(inputs["APPLETVNAME"].Join, appleTvName);
            module.LogosSimplSharpInitialize();
            module.FunctionMain(null);
        }

        /// <summary>Runs one "push NAME", "release NAME" or "set NAME value" line; returns an error or null.</summary>
        public string Execute(string line)
        {
            // Splits into at most three words, so a set value keeps its inner spaces. For example,
            // "set KEYBOARDTEXT$ hello world" gives ["set", "KEYBOARDTEXT$", "hello world"].
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || !inputs.ContainsKey(words[1]))
            {
                return "error: expected push NAME, release NAME or set NAME value, with a known input name";
            }
            var input = inputs[words[1]];
            try
            {
                // Digital inputs take only push or release. Any other verb falls through to the
                // error at the end.
                if (input.Kind == "DigitalInput" && (words[0] == "push" || words[0] == "release"))
                {
                    if (words[0] == "push")
                    {
                        module.PushDigital(input.Join);
                    }
                    else
                    {
                        module.ReleaseDigital(input.Join);
                    }
                    return null;
                }
                if (input.Kind == "AnalogSerialInput" && words[0] == "set")
                {
                    // "set NAME" with no value sends an empty string.
                    module.SetAnalogSerial(input.Join, words.Length > 2 ? words[2] : string.Empty);
                    return null;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
            }
            // Reached when the verb does not fit the input's kind, or when the module call threw a
            // format or overflow exception.
            return "error: " + words[1] + " does not take that";
        }

        private void OnOutput(bool digital, uint join, string value)
        {
            // An output join missing from the table throws KeyNotFoundException here.
            var name = outputNames[(digital ? "DigitalOutput" : "AnalogSerialOutput") + join];
            string previous = null;
            // previous is filled only on update. A first value therefore has previous null and is
            // reported unless the value itself is null.
            Outputs.AddOrUpdate(name, value, (key, old) => { previous = old; return value; });
            // The event is read once, so an unsubscribe between the check and the call cannot
            // leave a null handler.
            var handler = OutputChanged;
            if (handler != null && previous != value)
            {
                handler(name, value);
            }
        }
    }
}
