/*
 * Connects a control program's signals to one Apple TV client object. Digital, analog and serial
 * inputs become calls on G_ATVCLIENT, and the client's five update delegates write its properties
 * back onto digital, analog and serial outputs. LogosSimplSharpInitialize creates the client.
 * LogosSplusInitialize builds the signal objects and attaches the input handlers. FunctionMain
 * then assigns the update delegates and calls Initialise, so the client has to exist before any
 * handler or FunctionMain runs. Arrow and select presses are held by polling the input until it
 * drops, while gesture down and up are postponed through waits.
 */
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharpPro;
using Crestron.SimplSharpPro.CrestronThread;
using Crestron.SimplSharpPro.Diagnostics;
using Crestron.SimplSharpPro.DeviceSupport;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using Zenvatix.SimplSharp.AppleTvClient;

namespace UserModule_APPLE_TV_CLIENT__ZENVATIX__V2_50
{
    /// <summary>
    /// Each module instance in the program is one object of this class. The SplusObject base
    /// supplies the signal lists, the thread start and finish handlers, the catch handler and
    /// CreateWait, all of which the methods below rely on.
    /// </summary>
    public class UserModuleClass_APPLE_TV_CLIENT__ZENVATIX__V2_50 : SplusObject
    {
        /// <summary>
        /// Static, so a single lock object is shared by every instance of this module class rather
        /// than one per instance.
        /// </summary>
        private static CCriticalSection g_criticalSection = new CCriticalSection();




        /// <summary>
        /// Declares no fields, so the module keeps no non-volatile values of its own. An instance
        /// is still created in LogosSplusInitialize and handed to the base NVRAM property.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {

            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
            
        }
        
        
        #pragma warning disable 219
        #pragma warning restore 219
        
        /// <summary>
        /// Signal indices. Each signal kind is numbered separately from 0, so one number can name a
        /// digital input, an analog input and an output at once. The digital inputs run 0 to 23 in
        /// the order the handlers are attached.
        /// </summary>
        const uint RESETCONNECTION__DigitalInput__ = 0;
        const uint NAVUP__DigitalInput__ = 1;
        const uint NAVDOWN__DigitalInput__ = 2;
        const uint NAVLEFT__DigitalInput__ = 3;
        const uint NAVRIGHT__DigitalInput__ = 4;
        const uint NAVSELECT__DigitalInput__ = 5;
        const uint NAVMENU__DigitalInput__ = 6;
        const uint NAVTOPMENU__DigitalInput__ = 7;
        const uint NAVCONTEXTMENU__DigitalInput__ = 8;
        const uint PLAYPAUSE__DigitalInput__ = 9;
        const uint PLAY__DigitalInput__ = 10;
        const uint PAUSE__DigitalInput__ = 11;
        const uint STOP__DigitalInput__ = 12;
        const uint REWIND__DigitalInput__ = 13;
        const uint FORWARD__DigitalInput__ = 14;
        const uint NEXT__DigitalInput__ = 15;
        const uint PREVIOUS__DigitalInput__ = 16;
        const uint GESTUREACTIVE__DigitalInput__ = 17;
        const uint SUBSCRIBETOFEEDBACK__DigitalInput__ = 18;
        const uint OPENTYPETOSIRI__DigitalInput__ = 19;
        const uint HID_PRESS_RELEASE__DigitalInput__ = 20;
        const uint KEYBOARDENTER__DigitalInput__ = 21;
        const uint KEYBOARDCLEAR__DigitalInput__ = 22;
        const uint KEYBOARDBACK__DigitalInput__ = 23;
        /// <summary>
        /// Analog inputs and the string input share one index sequence. The five analog inputs take
        /// 0 to 4, so KEYBOARDTEXT takes 5 rather than starting again at 0.
        /// </summary>
        const uint GESTUREX__POUND____AnalogSerialInput__ = 0;
        const uint GESTUREY__POUND____AnalogSerialInput__ = 1;
        const uint SETPOSITION__POUND____AnalogSerialInput__ = 2;
        const uint HID_PAGE__POUND____AnalogSerialInput__ = 3;
        const uint HID_KEY__POUND____AnalogSerialInput__ = 4;
        const uint KEYBOARDTEXT__DOLLAR____AnalogSerialInput__ = 5;
        /// <summary>
        /// The digital outputs form their own sequence from 0 to 16, independent of the digital
        /// input numbers above.
        /// </summary>
        const uint CONFIGLOADED__DigitalOutput__ = 0;
        const uint LICENCEOK__DigitalOutput__ = 1;
        const uint CONNECTED_FB__DigitalOutput__ = 2;
        const uint VERIFIED__DigitalOutput__ = 3;
        const uint KEYBOARDACTIVE__DigitalOutput__ = 4;
        const uint NOWPLAYINGISPLAYING__DigitalOutput__ = 5;
        const uint NOWPLAYINGISPAUSED__DigitalOutput__ = 6;
        const uint CANPLAYPAUSE__DigitalOutput__ = 7;
        const uint CANPLAY__DigitalOutput__ = 8;
        const uint CANPAUSE__DigitalOutput__ = 9;
        const uint CANSTOP__DigitalOutput__ = 10;
        const uint CANREWIND__DigitalOutput__ = 11;
        const uint CANFORWARD__DigitalOutput__ = 12;
        const uint CANNEXT__DigitalOutput__ = 13;
        const uint CANPREVIOUS__DigitalOutput__ = 14;
        const uint CONTENTISVIDEO__DigitalOutput__ = 15;
        const uint CONTENTISAUDIO__DigitalOutput__ = 16;
        /// <summary>
        /// Analog and string outputs share one sequence. CONNECTED_STATUS is 0, the six strings
        /// from TITLE to CLIENTID are 1 to 6, DURATION, ELAPSEDTIME and POSITION are 7 to 9, and
        /// KEYBOARDFBTEXT closes at 10.
        /// </summary>
        const uint CONNECTED_STATUS__POUND____AnalogSerialOutput__ = 0;
        const uint TITLE__DOLLAR____AnalogSerialOutput__ = 1;
        const uint ALBUM__DOLLAR____AnalogSerialOutput__ = 2;
        const uint ARTIST__DOLLAR____AnalogSerialOutput__ = 3;
        const uint RADIOSTATION__DOLLAR____AnalogSerialOutput__ = 4;
        const uint ARTWORKURL__DOLLAR____AnalogSerialOutput__ = 5;
        const uint CLIENTID__DOLLAR____AnalogSerialOutput__ = 6;
        const uint DURATION__POUND____AnalogSerialOutput__ = 7;
        const uint ELAPSEDTIME__POUND____AnalogSerialOutput__ = 8;
        const uint POSITION__POUND____AnalogSerialOutput__ = 9;
        const uint KEYBOARDFBTEXT__DOLLAR____AnalogSerialOutput__ = 10;
        /// <summary>
        /// Parameters are registered in m_ParameterList, a separate list, so index 10 here does not
        /// clash with output index 10 (KEYBOARDFBTEXT).
        /// </summary>
        const uint APPLETVNAME__Parameter__ = 10;
        
        /// <summary>
        /// Signal fields are null until LogosSplusInitialize assigns them. Each one is created with
        /// its index constant and registered in the matching base list under that same index.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalInput RESETCONNECTION;
        Crestron.Logos.SplusObjects.DigitalInput NAVUP;
        Crestron.Logos.SplusObjects.DigitalInput NAVDOWN;
        Crestron.Logos.SplusObjects.DigitalInput NAVLEFT;
        Crestron.Logos.SplusObjects.DigitalInput NAVRIGHT;
        Crestron.Logos.SplusObjects.DigitalInput NAVSELECT;
        Crestron.Logos.SplusObjects.DigitalInput NAVMENU;
        Crestron.Logos.SplusObjects.DigitalInput NAVTOPMENU;
        Crestron.Logos.SplusObjects.DigitalInput NAVCONTEXTMENU;
        Crestron.Logos.SplusObjects.DigitalInput PLAYPAUSE;
        Crestron.Logos.SplusObjects.DigitalInput PLAY;
        Crestron.Logos.SplusObjects.DigitalInput PAUSE;
        Crestron.Logos.SplusObjects.DigitalInput STOP;
        Crestron.Logos.SplusObjects.DigitalInput REWIND;
        Crestron.Logos.SplusObjects.DigitalInput FORWARD;
        Crestron.Logos.SplusObjects.DigitalInput NEXT;
        Crestron.Logos.SplusObjects.DigitalInput PREVIOUS;
        Crestron.Logos.SplusObjects.DigitalInput GESTUREACTIVE;
        Crestron.Logos.SplusObjects.DigitalInput SUBSCRIBETOFEEDBACK;
        Crestron.Logos.SplusObjects.DigitalInput OPENTYPETOSIRI;
        Crestron.Logos.SplusObjects.DigitalInput HID_PRESS_RELEASE;
        Crestron.Logos.SplusObjects.DigitalInput KEYBOARDENTER;
        Crestron.Logos.SplusObjects.DigitalInput KEYBOARDCLEAR;
        Crestron.Logos.SplusObjects.DigitalInput KEYBOARDBACK;
        Crestron.Logos.SplusObjects.AnalogInput GESTUREX__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput GESTUREY__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput SETPOSITION__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput HID_PAGE__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput HID_KEY__POUND__;
        Crestron.Logos.SplusObjects.StringInput KEYBOARDTEXT__DOLLAR__;
        Crestron.Logos.SplusObjects.DigitalOutput CONFIGLOADED;
        Crestron.Logos.SplusObjects.DigitalOutput LICENCEOK;
        Crestron.Logos.SplusObjects.DigitalOutput CONNECTED_FB;
        Crestron.Logos.SplusObjects.DigitalOutput VERIFIED;
        Crestron.Logos.SplusObjects.DigitalOutput KEYBOARDACTIVE;
        Crestron.Logos.SplusObjects.DigitalOutput NOWPLAYINGISPLAYING;
        Crestron.Logos.SplusObjects.DigitalOutput NOWPLAYINGISPAUSED;
        Crestron.Logos.SplusObjects.DigitalOutput CANPLAYPAUSE;
        Crestron.Logos.SplusObjects.DigitalOutput CANPLAY;
        Crestron.Logos.SplusObjects.DigitalOutput CANPAUSE;
        Crestron.Logos.SplusObjects.DigitalOutput CANSTOP;
        Crestron.Logos.SplusObjects.DigitalOutput CANREWIND;
        Crestron.Logos.SplusObjects.DigitalOutput CANFORWARD;
        Crestron.Logos.SplusObjects.DigitalOutput CANNEXT;
        Crestron.Logos.SplusObjects.DigitalOutput CANPREVIOUS;
        Crestron.Logos.SplusObjects.DigitalOutput CONTENTISVIDEO;
        Crestron.Logos.SplusObjects.DigitalOutput CONTENTISAUDIO;
        Crestron.Logos.SplusObjects.AnalogOutput CONNECTED_STATUS__POUND__;
        Crestron.Logos.SplusObjects.StringOutput TITLE__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput ALBUM__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput ARTIST__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput RADIOSTATION__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput ARTWORKURL__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput CLIENTID__DOLLAR__;
        Crestron.Logos.SplusObjects.AnalogOutput DURATION__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput ELAPSEDTIME__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput POSITION__POUND__;
        Crestron.Logos.SplusObjects.StringOutput KEYBOARDFBTEXT__DOLLAR__;
        /// <summary>
        /// Holds the name passed to Initialise in FunctionMain. It is read once there and never
        /// again in this class.
        /// </summary>
        StringParameter APPLETVNAME;
        /// <summary>
        /// Shared by every handler and delegate callback in the class. None of them checks it for
        /// null, so it must be set by LogosSimplSharpInitialize before any input event or
        /// FunctionMain reaches it.
        /// </summary>
        private AppleTvClient G_ATVCLIENT;
        /// <summary>
        /// Built once in LogosSplusInitialize and reused on every CreateWait call. The first fires
        /// the gesture-down callback and the second the gesture-up callback.
        /// </summary>
        private WaitFunction __SPLS_TMPVAR__WAITLABEL_0___Callback;
        private WaitFunction __SPLS_TMPVAR__WAITLABEL_1___Callback;
        
        
        /// <summary>
        /// Replaced by a real instance in LogosSplusInitialize, which also hands it to the base
        /// NVRAM property.
        /// </summary>
        private SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait return 1 or 0 instead of a bool. The wrapper
        /// adds no other behaviour; each method forwards straight to the base call.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            /// <summary>
            /// A timeout event comes back as 0 and a signalled event as 1, converted from the base
            /// Wait result.
            /// </summary>
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        
        /// <summary>
        /// Same 1-or-0 wrapping for CMutex. Close is declared with new, so it hides the base Close
        /// rather than overriding it, and a call made through a CMutex reference does not go
        /// through this wrapper.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public new void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
        /// <summary>
        /// One-shot handler: a push asks the client to reset its connection. No release handler is
        /// attached for RESETCONNECTION.
        /// </summary>
        object RESETCONNECTION_OnPush_0 ( Object __EventInfo__ )
        
            { 
            // The event object is cast before the try block. Every handler calls
            // SplusThreadStartCode first and ObjectFinallyHandler in finally, so the finishing
            // step runs whether the client call returns or throws.
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
                __context__.SourceCodeLine = 112;
                G_ATVCLIENT . ResetConnection ( ) ; 
                
                
            }
            catch ( Exception __e__ )
            {
                // An exception from the client is passed to the base catch handler instead of
                // leaving the event thread. The finally clause still runs after it.
                ObjectCatchHandler(__e__);
            }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            // The handler delegate must return an object, and these handlers always return the
            // module itself.
            return this;
            
        }
        
    /// <summary>
    /// Press-and-hold pattern: Up on the rising edge, then the handler stays inside its loop while
    /// NAVUP is high, then UpRelease. No OnDigitalRelease handler is attached for the arrows, so
    /// this loop is the only place a release is sent. A press held for half a second makes about
    /// fifty passes of the loop, followed by one UpRelease.
    /// </summary>
    object NAVUP_OnPush_1 ( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
            __context__.SourceCodeLine = 114;
            G_ATVCLIENT . Up ( ) ; 
            __context__.SourceCodeLine = 114;
            // Polls the input level rather than waiting for a release event. Functions.Delay(1)
            // pauses for one hundredth of a second in SIMPL+ timing between checks, so the release
            // is sent within about 10 ms of the input dropping.
            while ( Functions.TestForTrue  ( ( NAVUP  .Value)  ) ) 
                { 
                __context__.SourceCodeLine = 114;
                Functions.Delay (  (int) ( 1 ) ) ; 
                __context__.SourceCodeLine = 114;
                } 
            
            __context__.SourceCodeLine = 114;
            // Reached only after NAVUP reads low. The client therefore always sees Up before
            // UpRelease for a single press handled here.
            G_ATVCLIENT . UpRelease ( ) ; 
            
            
        }
        catch ( Exception __e__ )
        {
            ObjectCatchHandler(__e__);
        }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    

/// <summary>
/// Same hold pattern as NAVUP: Down on push, wait while NAVDOWN stays high, then DownRelease. The
/// loop tests NAVDOWN's own level, so holding another arrow has no effect on it.
/// </summary>
object NAVDOWN_OnPush_2 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 115;
        G_ATVCLIENT . Down ( ) ; 
        __context__.SourceCodeLine = 115;
        // Exits as soon as NAVDOWN reads 0. A press that has already ended by the first check goes
        // straight to DownRelease.
        while ( Functions.TestForTrue  ( ( NAVDOWN  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 115;
            Functions.Delay (  (int) ( 1 ) ) ; 
            __context__.SourceCodeLine = 115;
            } 
        
        __context__.SourceCodeLine = 115;
        G_ATVCLIENT . DownRelease ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Same hold pattern for the left arrow. Left is sent on push and LeftRelease once NAVLEFT goes
/// low.
/// </summary>
object NAVLEFT_OnPush_3 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 116;
        G_ATVCLIENT . Left ( ) ; 
        __context__.SourceCodeLine = 116;
        // One-hundredth-second polling of NAVLEFT, as in the other arrow handlers.
        while ( Functions.TestForTrue  ( ( NAVLEFT  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 116;
            Functions.Delay (  (int) ( 1 ) ) ; 
            __context__.SourceCodeLine = 116;
            } 
        
        __context__.SourceCodeLine = 116;
        G_ATVCLIENT . LeftRelease ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Same hold pattern for the right arrow, ending in RightRelease once NAVRIGHT drops.
/// </summary>
object NAVRIGHT_OnPush_4 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 117;
        G_ATVCLIENT . Right ( ) ; 
        __context__.SourceCodeLine = 117;
        // Keeps this handler's thread occupied for as long as NAVRIGHT is held.
        while ( Functions.TestForTrue  ( ( NAVRIGHT  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 117;
            Functions.Delay (  (int) ( 1 ) ) ; 
            __context__.SourceCodeLine = 117;
            } 
        
        __context__.SourceCodeLine = 117;
        G_ATVCLIENT . RightRelease ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Select follows the arrow pattern: Select on push, SelectRelease after NAVSELECT goes low, so a
/// long hold reaches the client as one long press.
/// </summary>
object NAVSELECT_OnPush_5 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 118;
        G_ATVCLIENT . Select ( ) ; 
        __context__.SourceCodeLine = 118;
        // Polls NAVSELECT once per hundredth of a second until the input drops.
        while ( Functions.TestForTrue  ( ( NAVSELECT  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 118;
            Functions.Delay (  (int) ( 1 ) ) ; 
            __context__.SourceCodeLine = 118;
            } 
        
        __context__.SourceCodeLine = 118;
        G_ATVCLIENT . SelectRelease ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Unlike the arrows and select, the menu keys have no hold loop and no release call. A long press
/// of NAVMENU sends exactly one Menu call.
/// </summary>
object NAVMENU_OnPush_6 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 120;
        G_ATVCLIENT . Menu ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One-shot, like NAVMENU. Each rising edge of NAVTOPMENU produces a single TopMenu call and
/// nothing on release.
/// </summary>
object NAVTOPMENU_OnPush_7 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 121;
        G_ATVCLIENT . TopMenu ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One-shot context-menu command. Nothing is sent when NAVCONTEXTMENU is released.
/// </summary>
object NAVCONTEXTMENU_OnPush_8 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 122;
        G_ATVCLIENT . ContextMenu ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Sends the toggle command. Which state results is left to the client; CANPLAYPAUSE reports
/// whether the player currently allows it.
/// </summary>
object PLAYPAUSE_OnPush_9 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 124;
        G_ATVCLIENT . PlayPause ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Explicit Play, separate from the toggle. Repeated pushes send repeated Play calls.
/// </summary>
object PLAY_OnPush_10 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 125;
        G_ATVCLIENT . Play ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Explicit Pause on each rising edge of PAUSE. The result shows up in NOWPLAYINGISPAUSED after the
/// next player-status callback.
/// </summary>
object PAUSE_OnPush_11 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 126;
        G_ATVCLIENT . Pause ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One Stop call per push, with no release handler.
/// </summary>
object STOP_OnPush_12 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 127;
        G_ATVCLIENT . Stop ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Scanning uses a push/release pair of handlers instead of the polling loop. Rewind on push and
/// EndRewind on release, each on its own handler thread. A press lasting two seconds therefore
/// produces one Rewind followed by one EndRewind two seconds later.
/// </summary>
object REWIND_OnPush_13 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 129;
        G_ATVCLIENT . Rewind ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Paired with REWIND_OnPush_13. EndRewind is sent on every falling edge, even if the matching
/// Rewind call failed.
/// </summary>
object REWIND_OnRelease_14 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 130;
        G_ATVCLIENT . EndRewind ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Fast-forward begins on push and is ended by FORWARD_OnRelease_16, like the rewind pair.
/// </summary>
object FORWARD_OnPush_15 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 131;
        G_ATVCLIENT . Forward ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Sends EndForward when FORWARD drops, closing the scan begun by Forward.
/// </summary>
object FORWARD_OnRelease_16 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 132;
        G_ATVCLIENT . EndForward ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One Next call per push. Scanning is handled by FORWARD, not by holding NEXT.
/// </summary>
object NEXT_OnPush_17 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 134;
        G_ATVCLIENT . Next ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One Previous call per push, with no release counterpart.
/// </summary>
object PREVIOUS_OnPush_18 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 135;
        G_ATVCLIENT . Previous ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Keyboard commands are one-shot pushes. Enter, back and clear each map to a single client call
/// with no arguments.
/// </summary>
object KEYBOARDENTER_OnPush_19 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 137;
        G_ATVCLIENT . KeyboardEnter ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One KeyboardBack call per push. The resulting text returns through ONUPDATEKEYBOARDSTATUS, not
/// from this handler.
/// </summary>
object KEYBOARDBACK_OnPush_20 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 138;
        G_ATVCLIENT . KeyboardBack ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One KeyboardClear call per push. KEYBOARDFBTEXT changes only when the client later calls
/// ONUPDATEKEYBOARDSTATUS.
/// </summary>
object KEYBOARDCLEAR_OnPush_21 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 139;
        G_ATVCLIENT . KeyboardClear ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Runs on every change of the string input and sends the whole current text, not just the changed
/// characters. The input is created with a maximum of 255 characters, so longer text never reaches
/// the client.
/// </summary>
object KEYBOARDTEXT__DOLLAR___OnChange_22 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 143;
        // ToSimplSharpString turns the input's CrestronString into a .NET string for the client
        // call.
        G_ATVCLIENT . KeyboardTextMessage ( KEYBOARDTEXT__DOLLAR__ . ToSimplSharpString ( ) ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// A push does not send GestureDown directly. It starts a wait of 30 hundredths of a second, and
/// the callback then sends GestureDown with the X and Y values current when the wait expires, not
/// the values at push time.
/// </summary>
object GESTUREACTIVE_OnPush_23 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 149;
        CreateWait ( "__SPLS_TMPVAR__WAITLABEL_0__" , 30 , __SPLS_TMPVAR__WAITLABEL_0___Callback ) ;
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Runs when the gesture-down wait expires. RemoveFromList takes the finished wait out of the
/// module's pending waits before the client is called.
/// </summary>
public void __SPLS_TMPVAR__WAITLABEL_0___CallbackFn( object stateInfo )
{
    
    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 151;
        // Reads GESTUREX and GESTUREY at expiry. If the coordinates were updated just after
        // GESTUREACTIVE rose, the later values are the ones sent.
        G_ATVCLIENT . GestureDown ( (ushort)( GESTUREX__POUND__  .UshortValue ) , (ushort)( GESTUREY__POUND__  .UshortValue ) ) ; 
        
        
    }
    catch(Exception e)
    {
        ObjectCatchHandler(e);
    }
    finally
    {
        ObjectFinallyHandler();
    }
    
}

/// <summary>
/// Attached to both GESTUREX and GESTUREY changes, so either axis moving sends the current pair.
/// With GESTUREACTIVE high, X moving from 100 to 120 while Y stays 40 sends GestureMove(120, 40).
/// While GESTUREACTIVE is low, changes are ignored.
/// </summary>
object GESTUREX__POUND___OnChange_24 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 158;
        // GestureDown is sent only after the push wait expires. Moves made during those first 30
        // hundredths of a second therefore reach the client before GestureDown.
        if ( Functions.TestForTrue  ( ( GESTUREACTIVE  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 160;
            G_ATVCLIENT . GestureMove ( (ushort)( GESTUREX__POUND__  .UshortValue ) , (ushort)( GESTUREY__POUND__  .UshortValue ) ) ; 
            } 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Release starts a wait of 40, longer than the push wait of 30. The down wait ends at push+30 and
/// the up wait at release+40. Since release cannot come before push, GestureUp fires at least 10
/// later than GestureDown, even for a very short tap.
/// </summary>
object GESTUREACTIVE_OnRelease_25 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 167;
        CreateWait ( "__SPLS_TMPVAR__WAITLABEL_1__" , 40 , __SPLS_TMPVAR__WAITLABEL_1___Callback ) ;
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Runs when the gesture-up wait expires and removes that wait from the pending list before calling
/// the client.
/// </summary>
public void __SPLS_TMPVAR__WAITLABEL_1___CallbackFn( object stateInfo )
{
    
    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 169;
        // Uses the coordinates at expiry, 40 hundredths of a second after release, which may
        // differ from the last GestureMove values if the inputs changed after release.
        G_ATVCLIENT . GestureUp ( (ushort)( GESTUREX__POUND__  .UshortValue ) , (ushort)( GESTUREY__POUND__  .UshortValue ) ) ; 
        
        
    }
    catch(Exception e)
    {
        ObjectCatchHandler(e);
    }
    finally
    {
        ObjectFinallyHandler();
    }
    
}

/// <summary>
/// Every analog change sends the new value straight to PositionSet, with no scaling, so the client
/// receives the raw 0 to 65535 value. Ramping the input sends one call per intermediate value.
/// </summary>
object SETPOSITION__POUND___OnChange_26 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 175;
        G_ATVCLIENT . PositionSet ( (ushort)( SETPOSITION__POUND__  .UshortValue ) ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Push calls SubscribeTo(1, 1, 0, 1) and release calls SubscribeTo(0, 0, 0, 1). Only the first two
/// arguments differ between the two edges. FunctionMain also passes this input's level to
/// Initialise, so the level at startup matters as well.
/// </summary>
object SUBSCRIBETOFEEDBACK_OnPush_27 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 180;
        G_ATVCLIENT . SubscribeTo ( (ushort)( 1 ), (ushort)( 1 ), (ushort)( 0 ), (ushort)( 1 )) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Sends the release-time argument set. The last two arguments are the same as on push, and only
/// the first two drop to 0.
/// </summary>
object SUBSCRIBETOFEEDBACK_OnRelease_28 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 185;
        G_ATVCLIENT . SubscribeTo ( (ushort)( 0 ), (ushort)( 0 ), (ushort)( 0 ), (ushort)( 1 )) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Sends GenericHid with a final argument of 1 on push; the release handler sends 0. Page and key
/// are read separately at each edge. If HID_PAGE or HID_KEY changes while the input is held, the
/// release goes to a different page/key pair than the press.
/// </summary>
object HID_PRESS_RELEASE_OnPush_29 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 190;
        G_ATVCLIENT . GenericHid ( (ushort)( HID_PAGE__POUND__  .UshortValue ) , (ushort)( HID_KEY__POUND__  .UshortValue ) , (ushort)( 1 )) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Reads HID_PAGE and HID_KEY again at release time and sends them with a final argument of 0.
/// </summary>
object HID_PRESS_RELEASE_OnRelease_30 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 195;
        G_ATVCLIENT . GenericHid ( (ushort)( HID_PAGE__POUND__  .UshortValue ) , (ushort)( HID_KEY__POUND__  .UshortValue ) , (ushort)( 0 )) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// One TypeToSiri call per push, with no release handler.
/// </summary>
object OPENTYPETOSIRI_OnPush_31 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__; 
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
        __context__.SourceCodeLine = 200;
        G_ATVCLIENT . TypeToSiri ( ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Assigned to the client in FunctionMain and called by the client, so it starts its context with
/// the SimplSharp delegate variant rather than from a signal event. The raw status always goes to
/// CONNECTED_STATUS, and CONNECTED_FB is high only for status 2. For example, status 1 sets 1 and
/// 0, and status 2 sets 2 and 1.
/// </summary>
public void ONUPDATESOCKETSTATUS (  ushort STATUS ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 205;
        CONNECTED_STATUS__POUND__ . Value = (ushort) ( STATUS ) ; 
        __context__.SourceCodeLine = 206;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (STATUS == 2 ))  ) ) 
            { 
            __context__.SourceCodeLine = 207;
            CONNECTED_FB . Value = (ushort) ( 1 ) ; 
            } 
        
        else 
            { 
            __context__.SourceCodeLine = 209;
            CONNECTED_FB . Value = (ushort) ( 0 ) ; 
            } 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
    }
    
/// <summary>
/// Copies the client's VerifiedSPLUS value to VERIFIED each time the client reports a pairing
/// change. No other status is read here.
/// </summary>
public void ONUPDATEPAIRINGSTATUS (  ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 214;
        VERIFIED . Value = (ushort) ( G_ATVCLIENT . VerifiedSPLUS ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
    }
    
/// <summary>
/// Called by the client whenever player status changes, and rewrites every metadata and transport
/// output on each call, changed or not. The strings go out first, then the three analog values,
/// then the play state, then the content-type flags.
/// </summary>
public void ONUPDATEPLAYERSTATUS (  ) 
    { 
    CrestronString TEMPSTRING;
    // Scratch buffer of 255 ASCII characters, reused in turn for each text field before it is
    // written to its output.
    TEMPSTRING  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
    
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 221;
        // Each property is turned into a .NET string with ToString and cast to CrestronString
        // before being written. A null property would throw here, before any later output is
        // updated.
        TEMPSTRING = (CrestronString) G_ATVCLIENT . Title . ToString ( ) ; 
        __context__.SourceCodeLine = 222;
        TITLE__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 224;
        TEMPSTRING = (CrestronString) G_ATVCLIENT . Album . ToString ( ) ; 
        __context__.SourceCodeLine = 225;
        ALBUM__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 227;
        TEMPSTRING = (CrestronString) G_ATVCLIENT . Artist . ToString ( ) ; 
        __context__.SourceCodeLine = 228;
        ARTIST__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 230;
        TEMPSTRING = (CrestronString) G_ATVCLIENT . RadioStation . ToString ( ) ; 
        __context__.SourceCodeLine = 231;
        RADIOSTATION__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 233;
        TEMPSTRING = (CrestronString) G_ATVCLIENT . ArtworkUrl . ToString ( ) ; 
        __context__.SourceCodeLine = 234;
        ARTWORKURL__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 236;
        TEMPSTRING = (CrestronString) G_ATVCLIENT . CurrentClientId . ToString ( ) ; 
        __context__.SourceCodeLine = 237;
        CLIENTID__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 239;
        // If these properties are wider integers, the ushort cast keeps only the low 16 bits. A
        // value of 70000 would appear as 4464.
        DURATION__POUND__ . Value = (ushort) ( G_ATVCLIENT . Duration ) ; 
        __context__.SourceCodeLine = 240;
        ELAPSEDTIME__POUND__ . Value = (ushort) ( G_ATVCLIENT . ElapsedTime ) ; 
        __context__.SourceCodeLine = 241;
        POSITION__POUND__ . Value = (ushort) ( G_ATVCLIENT . Position ) ; 
        __context__.SourceCodeLine = 243;
        // PlayingState maps to two flags. 1 gives playing 1 and paused 0, 2 gives playing 0 and
        // paused 1, and any other value (0, 3 and so on) sets both to 0.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (G_ATVCLIENT . PlayingState == 1 ))  ) ) 
            { 
            __context__.SourceCodeLine = 245;
            NOWPLAYINGISPLAYING . Value = (ushort) ( 1 ) ; 
            __context__.SourceCodeLine = 246;
            NOWPLAYINGISPAUSED . Value = (ushort) ( 0 ) ; 
            } 
        
        else 
            {
            __context__.SourceCodeLine = 248;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (G_ATVCLIENT . PlayingState == 2 ))  ) ) 
                { 
                __context__.SourceCodeLine = 250;
                NOWPLAYINGISPLAYING . Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 251;
                NOWPLAYINGISPAUSED . Value = (ushort) ( 1 ) ; 
                }
            
            else 
                { 
                __context__.SourceCodeLine = 255;
                NOWPLAYINGISPLAYING . Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 256;
                NOWPLAYINGISPAUSED . Value = (ushort) ( 0 ) ; 
                }
            
            }
        
        __context__.SourceCodeLine = 259;
        // The video and audio flags are copied independently, so both can be high or both low if
        // the client reports them that way.
        CONTENTISVIDEO . Value = (ushort) ( G_ATVCLIENT . IsVideo ) ; 
        __context__.SourceCodeLine = 260;
        CONTENTISAUDIO . Value = (ushort) ( G_ATVCLIENT . IsAudio ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
    }
    
/// <summary>
/// Called by the client when the allowed transport commands change. Each capability goes to one
/// output. The names differ in places: CanFastForward drives CANFORWARD, CanSkipNext drives
/// CANNEXT, CanSkipBack drives CANPREVIOUS and CanTogglePlayPause drives CANPLAYPAUSE.
/// </summary>
public void ONUPDATEPLAYERCAPABILITIES (  ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 265;
        CANPLAYPAUSE . Value = (ushort) ( G_ATVCLIENT . CanTogglePlayPause ) ; 
        __context__.SourceCodeLine = 266;
        CANPLAY . Value = (ushort) ( G_ATVCLIENT . CanPlay ) ; 
        __context__.SourceCodeLine = 267;
        CANPAUSE . Value = (ushort) ( G_ATVCLIENT . CanPause ) ; 
        __context__.SourceCodeLine = 268;
        CANSTOP . Value = (ushort) ( G_ATVCLIENT . CanStop ) ; 
        __context__.SourceCodeLine = 269;
        CANREWIND . Value = (ushort) ( G_ATVCLIENT . CanRewind ) ; 
        __context__.SourceCodeLine = 270;
        CANFORWARD . Value = (ushort) ( G_ATVCLIENT . CanFastForward ) ; 
        __context__.SourceCodeLine = 271;
        CANNEXT . Value = (ushort) ( G_ATVCLIENT . CanSkipNext ) ; 
        __context__.SourceCodeLine = 272;
        CANPREVIOUS . Value = (ushort) ( G_ATVCLIENT . CanSkipBack ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
    }
    
/// <summary>
/// Called by the client when keyboard state changes. The text is written before the active flag, so
/// a program reacting to KEYBOARDACTIVE rising finds KEYBOARDFBTEXT already updated.
/// </summary>
public void ONUPDATEKEYBOARDSTATUS (  ) 
    { 
    CrestronString TEMPSTRING;
    TEMPSTRING  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
    
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 278;
        // Converted through a 255-character ASCII buffer, the same size limit as the KEYBOARDTEXT
        // input.
        TEMPSTRING = (CrestronString) G_ATVCLIENT . InputText . ToString ( ) ; 
        __context__.SourceCodeLine = 279;
        KEYBOARDFBTEXT__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 280;
        KEYBOARDACTIVE . Value = (ushort) ( G_ATVCLIENT . KeyboardActiveSPlus ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
    }
    
/// <summary>
/// Startup sequence. The five callbacks are attached before Initialise, so a status raised during
/// or after initialisation finds a handler. Initialise then gets the configured name and the
/// current SUBSCRIBETOFEEDBACK level. Afterwards the config and licence flags are read once.
/// CONFIGLOADED and LICENCEOK are written only here, so they show the state right after
/// initialisation.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        __context__.SourceCodeLine = 290;
        // Plain assignment, so each run replaces whatever delegate the client held before instead
        // of adding another one.
        G_ATVCLIENT . UpdateSocketStatus  =  new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient.UShortDelegate( ONUPDATESOCKETSTATUS ) ;
        __context__.SourceCodeLine = 293;
        G_ATVCLIENT . UpdatePairingStatus  =  new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient.NakedDelegate( ONUPDATEPAIRINGSTATUS ) ;
        __context__.SourceCodeLine = 294;
        G_ATVCLIENT . UpdatePlayerStatus  =  new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient.NakedDelegate( ONUPDATEPLAYERSTATUS ) ;
        __context__.SourceCodeLine = 295;
        G_ATVCLIENT . UpdatePlayerCapabilities  =  new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient.NakedDelegate( ONUPDATEPLAYERCAPABILITIES ) ;
        __context__.SourceCodeLine = 296;
        G_ATVCLIENT . UpdateKeyboardStatus  =  new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient.NakedDelegate( ONUPDATEKEYBOARDSTATUS ) ;
        __context__.SourceCodeLine = 298;
        // The subscription level is sampled at startup. Later edges reach the client only through
        // the SUBSCRIBETOFEEDBACK push and release handlers.
        G_ATVCLIENT . Initialise (  APPLETVNAME . ToSimplSharpString ( ) , (ushort)( SUBSCRIBETOFEEDBACK.Value )) ; 
        __context__.SourceCodeLine = 300;
        // A one-time snapshot of the client's state after Initialise has returned.
        CONFIGLOADED . Value = (ushort) ( G_ATVCLIENT . ConfigLoaded ) ; 
        __context__.SourceCodeLine = 301;
        LICENCEOK . Value = (ushort) ( G_ATVCLIENT . LicenceOk ) ; 
        
        
    }
    catch ( Exception __e__ )
    {
        ObjectCatchHandler(__e__);
    }
    finally { ObjectFinallyHandler(); }
    return __obj__; 
    }
    
/// <summary>
/// Builds the module's wiring: each signal object is created with its index constant and added to
/// the base list under that same index, then the two wait callbacks are built, then every input
/// handler is attached. Handlers are attached only after all signals exist, since several handlers
/// read other signals, such as the gesture and HID handlers reading the analog inputs.
/// </summary>
public override void LogosSplusInitialize()
{
    SocketInfo __socketinfo__ = new SocketInfo( 1, this );
    InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
    // Created here and handed to the base NVRAM property at the end of this method.
    _SplusNVRAM = new SplusNVRAM( this );
    
    // Digital inputs are registered in index order 0 to 23, matching the constants, and the base
    // list is keyed by those same numbers.
    RESETCONNECTION = new Crestron.Logos.SplusObjects.DigitalInput( RESETCONNECTION__DigitalInput__, this );
    m_DigitalInputList.Add( RESETCONNECTION__DigitalInput__, RESETCONNECTION );
    
    NAVUP = new Crestron.Logos.SplusObjects.DigitalInput( NAVUP__DigitalInput__, this );
    m_DigitalInputList.Add( NAVUP__DigitalInput__, NAVUP );
    
    NAVDOWN = new Crestron.Logos.SplusObjects.DigitalInput( NAVDOWN__DigitalInput__, this );
    m_DigitalInputList.Add( NAVDOWN__DigitalInput__, NAVDOWN );
    
    NAVLEFT = new Crestron.Logos.SplusObjects.DigitalInput( NAVLEFT__DigitalInput__, this );
    m_DigitalInputList.Add( NAVLEFT__DigitalInput__, NAVLEFT );
    
    NAVRIGHT = new Crestron.Logos.SplusObjects.DigitalInput( NAVRIGHT__DigitalInput__, this );
    m_DigitalInputList.Add( NAVRIGHT__DigitalInput__, NAVRIGHT );
    
    NAVSELECT = new Crestron.Logos.SplusObjects.DigitalInput( NAVSELECT__DigitalInput__, this );
    m_DigitalInputList.Add( NAVSELECT__DigitalInput__, NAVSELECT );
    
    NAVMENU = new Crestron.Logos.SplusObjects.DigitalInput( NAVMENU__DigitalInput__, this );
    m_DigitalInputList.Add( NAVMENU__DigitalInput__, NAVMENU );
    
    NAVTOPMENU = new Crestron.Logos.SplusObjects.DigitalInput( NAVTOPMENU__DigitalInput__, this );
    m_DigitalInputList.Add( NAVTOPMENU__DigitalInput__, NAVTOPMENU );
    
    NAVCONTEXTMENU = new Crestron.Logos.SplusObjects.DigitalInput( NAVCONTEXTMENU__DigitalInput__, this );
    m_DigitalInputList.Add( NAVCONTEXTMENU__DigitalInput__, NAVCONTEXTMENU );
    
    PLAYPAUSE = new Crestron.Logos.SplusObjects.DigitalInput( PLAYPAUSE__DigitalInput__, this );
    m_DigitalInputList.Add( PLAYPAUSE__DigitalInput__, PLAYPAUSE );
    
    PLAY = new Crestron.Logos.SplusObjects.DigitalInput( PLAY__DigitalInput__, this );
    m_DigitalInputList.Add( PLAY__DigitalInput__, PLAY );
    
    PAUSE = new Crestron.Logos.SplusObjects.DigitalInput( PAUSE__DigitalInput__, this );
    m_DigitalInputList.Add( PAUSE__DigitalInput__, PAUSE );
    
    STOP = new Crestron.Logos.SplusObjects.DigitalInput( STOP__DigitalInput__, this );
    m_DigitalInputList.Add( STOP__DigitalInput__, STOP );
    
    REWIND = new Crestron.Logos.SplusObjects.DigitalInput( REWIND__DigitalInput__, this );
    m_DigitalInputList.Add( REWIND__DigitalInput__, REWIND );
    
    FORWARD = new Crestron.Logos.SplusObjects.DigitalInput( FORWARD__DigitalInput__, this );
    m_DigitalInputList.Add( FORWARD__DigitalInput__, FORWARD );
    
    NEXT = new Crestron.Logos.SplusObjects.DigitalInput( NEXT__DigitalInput__, this );
    m_DigitalInputList.Add( NEXT__DigitalInput__, NEXT );
    
    PREVIOUS = new Crestron.Logos.SplusObjects.DigitalInput( PREVIOUS__DigitalInput__, this );
    m_DigitalInputList.Add( PREVIOUS__DigitalInput__, PREVIOUS );
    
    GESTUREACTIVE = new Crestron.Logos.SplusObjects.DigitalInput( GESTUREACTIVE__DigitalInput__, this );
    m_DigitalInputList.Add( GESTUREACTIVE__DigitalInput__, GESTUREACTIVE );
    
    SUBSCRIBETOFEEDBACK = new Crestron.Logos.SplusObjects.DigitalInput( SUBSCRIBETOFEEDBACK__DigitalInput__, this );
    m_DigitalInputList.Add( SUBSCRIBETOFEEDBACK__DigitalInput__, SUBSCRIBETOFEEDBACK );
    
    OPENTYPETOSIRI = new Crestron.Logos.SplusObjects.DigitalInput( OPENTYPETOSIRI__DigitalInput__, this );
    m_DigitalInputList.Add( OPENTYPETOSIRI__DigitalInput__, OPENTYPETOSIRI );
    
    HID_PRESS_RELEASE = new Crestron.Logos.SplusObjects.DigitalInput( HID_PRESS_RELEASE__DigitalInput__, this );
    m_DigitalInputList.Add( HID_PRESS_RELEASE__DigitalInput__, HID_PRESS_RELEASE );
    
    KEYBOARDENTER = new Crestron.Logos.SplusObjects.DigitalInput( KEYBOARDENTER__DigitalInput__, this );
    m_DigitalInputList.Add( KEYBOARDENTER__DigitalInput__, KEYBOARDENTER );
    
    KEYBOARDCLEAR = new Crestron.Logos.SplusObjects.DigitalInput( KEYBOARDCLEAR__DigitalInput__, this );
    m_DigitalInputList.Add( KEYBOARDCLEAR__DigitalInput__, KEYBOARDCLEAR );
    
    KEYBOARDBACK = new Crestron.Logos.SplusObjects.DigitalInput( KEYBOARDBACK__DigitalInput__, this );
    m_DigitalInputList.Add( KEYBOARDBACK__DigitalInput__, KEYBOARDBACK );
    
    // Digital outputs 0 to 16 go into m_DigitalOutputList; the feedback methods write to these
    // objects through their fields.
    CONFIGLOADED = new Crestron.Logos.SplusObjects.DigitalOutput( CONFIGLOADED__DigitalOutput__, this );
    m_DigitalOutputList.Add( CONFIGLOADED__DigitalOutput__, CONFIGLOADED );
    
    LICENCEOK = new Crestron.Logos.SplusObjects.DigitalOutput( LICENCEOK__DigitalOutput__, this );
    m_DigitalOutputList.Add( LICENCEOK__DigitalOutput__, LICENCEOK );
    
    CONNECTED_FB = new Crestron.Logos.SplusObjects.DigitalOutput( CONNECTED_FB__DigitalOutput__, this );
    m_DigitalOutputList.Add( CONNECTED_FB__DigitalOutput__, CONNECTED_FB );
    
    VERIFIED = new Crestron.Logos.SplusObjects.DigitalOutput( VERIFIED__DigitalOutput__, this );
    m_DigitalOutputList.Add( VERIFIED__DigitalOutput__, VERIFIED );
    
    KEYBOARDACTIVE = new Crestron.Logos.SplusObjects.DigitalOutput( KEYBOARDACTIVE__DigitalOutput__, this );
    m_DigitalOutputList.Add( KEYBOARDACTIVE__DigitalOutput__, KEYBOARDACTIVE );
    
    NOWPLAYINGISPLAYING = new Crestron.Logos.SplusObjects.DigitalOutput( NOWPLAYINGISPLAYING__DigitalOutput__, this );
    m_DigitalOutputList.Add( NOWPLAYINGISPLAYING__DigitalOutput__, NOWPLAYINGISPLAYING );
    
    NOWPLAYINGISPAUSED = new Crestron.Logos.SplusObjects.DigitalOutput( NOWPLAYINGISPAUSED__DigitalOutput__, this );
    m_DigitalOutputList.Add( NOWPLAYINGISPAUSED__DigitalOutput__, NOWPLAYINGISPAUSED );
    
    CANPLAYPAUSE = new Crestron.Logos.SplusObjects.DigitalOutput( CANPLAYPAUSE__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANPLAYPAUSE__DigitalOutput__, CANPLAYPAUSE );
    
    CANPLAY = new Crestron.Logos.SplusObjects.DigitalOutput( CANPLAY__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANPLAY__DigitalOutput__, CANPLAY );
    
    CANPAUSE = new Crestron.Logos.SplusObjects.DigitalOutput( CANPAUSE__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANPAUSE__DigitalOutput__, CANPAUSE );
    
    CANSTOP = new Crestron.Logos.SplusObjects.DigitalOutput( CANSTOP__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANSTOP__DigitalOutput__, CANSTOP );
    
    CANREWIND = new Crestron.Logos.SplusObjects.DigitalOutput( CANREWIND__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANREWIND__DigitalOutput__, CANREWIND );
    
    CANFORWARD = new Crestron.Logos.SplusObjects.DigitalOutput( CANFORWARD__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANFORWARD__DigitalOutput__, CANFORWARD );
    
    CANNEXT = new Crestron.Logos.SplusObjects.DigitalOutput( CANNEXT__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANNEXT__DigitalOutput__, CANNEXT );
    
    CANPREVIOUS = new Crestron.Logos.SplusObjects.DigitalOutput( CANPREVIOUS__DigitalOutput__, this );
    m_DigitalOutputList.Add( CANPREVIOUS__DigitalOutput__, CANPREVIOUS );
    
    CONTENTISVIDEO = new Crestron.Logos.SplusObjects.DigitalOutput( CONTENTISVIDEO__DigitalOutput__, this );
    m_DigitalOutputList.Add( CONTENTISVIDEO__DigitalOutput__, CONTENTISVIDEO );
    
    CONTENTISAUDIO = new Crestron.Logos.SplusObjects.DigitalOutput( CONTENTISAUDIO__DigitalOutput__, this );
    m_DigitalOutputList.Add( CONTENTISAUDIO__DigitalOutput__, CONTENTISAUDIO );
    
    // Analog inputs use indices 0 to 4 of the shared analog/serial input sequence.
    GESTUREX__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( GESTUREX__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( GESTUREX__POUND____AnalogSerialInput__, GESTUREX__POUND__ );
    
    GESTUREY__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( GESTUREY__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( GESTUREY__POUND____AnalogSerialInput__, GESTUREY__POUND__ );
    
    SETPOSITION__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( SETPOSITION__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( SETPOSITION__POUND____AnalogSerialInput__, SETPOSITION__POUND__ );
    
    HID_PAGE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( HID_PAGE__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( HID_PAGE__POUND____AnalogSerialInput__, HID_PAGE__POUND__ );
    
    HID_KEY__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( HID_KEY__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( HID_KEY__POUND____AnalogSerialInput__, HID_KEY__POUND__ );
    
    // Analog outputs use indices 0, 7, 8 and 9 of the shared output sequence, leaving the gaps to
    // the string outputs.
    CONNECTED_STATUS__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CONNECTED_STATUS__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( CONNECTED_STATUS__POUND____AnalogSerialOutput__, CONNECTED_STATUS__POUND__ );
    
    DURATION__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( DURATION__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( DURATION__POUND____AnalogSerialOutput__, DURATION__POUND__ );
    
    ELAPSEDTIME__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ELAPSEDTIME__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ELAPSEDTIME__POUND____AnalogSerialOutput__, ELAPSEDTIME__POUND__ );
    
    POSITION__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( POSITION__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( POSITION__POUND____AnalogSerialOutput__, POSITION__POUND__ );
    
    // Created with a 255-character limit. It is registered in the string list but numbered in the
    // shared analog/serial input sequence at 5.
    KEYBOARDTEXT__DOLLAR__ = new Crestron.Logos.SplusObjects.StringInput( KEYBOARDTEXT__DOLLAR____AnalogSerialInput__, 255, this );
    m_StringInputList.Add( KEYBOARDTEXT__DOLLAR____AnalogSerialInput__, KEYBOARDTEXT__DOLLAR__ );
    
    // String outputs take indices 1 to 6 and 10 of the shared output sequence.
    TITLE__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( TITLE__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( TITLE__DOLLAR____AnalogSerialOutput__, TITLE__DOLLAR__ );
    
    ALBUM__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( ALBUM__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( ALBUM__DOLLAR____AnalogSerialOutput__, ALBUM__DOLLAR__ );
    
    ARTIST__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( ARTIST__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( ARTIST__DOLLAR____AnalogSerialOutput__, ARTIST__DOLLAR__ );
    
    RADIOSTATION__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( RADIOSTATION__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( RADIOSTATION__DOLLAR____AnalogSerialOutput__, RADIOSTATION__DOLLAR__ );
    
    ARTWORKURL__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( ARTWORKURL__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( ARTWORKURL__DOLLAR____AnalogSerialOutput__, ARTWORKURL__DOLLAR__ );
    
    CLIENTID__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( CLIENTID__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( CLIENTID__DOLLAR____AnalogSerialOutput__, CLIENTID__DOLLAR__ );
    
    KEYBOARDFBTEXT__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( KEYBOARDFBTEXT__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( KEYBOARDFBTEXT__DOLLAR____AnalogSerialOutput__, KEYBOARDFBTEXT__DOLLAR__ );
    
    // The Apple TV name parameter goes into m_ParameterList, which is separate from the signal
    // lists.
    APPLETVNAME = new Crestron.Logos.SplusObjects.StringParameter( APPLETVNAME__Parameter__, this );
    m_ParameterList.Add( APPLETVNAME__Parameter__, APPLETVNAME );
    
    
    // The wait callbacks must exist before the gesture handlers can run, because those handlers
    // pass these fields to CreateWait.
    __SPLS_TMPVAR__WAITLABEL_0___Callback = new WaitFunction( __SPLS_TMPVAR__WAITLABEL_0___CallbackFn );
    __SPLS_TMPVAR__WAITLABEL_1___Callback = new WaitFunction( __SPLS_TMPVAR__WAITLABEL_1___CallbackFn );
    
    // Only push handlers are attached for RESETCONNECTION, the arrows, select, the menu keys and
    // the play, stop and skip keys. Release handlers exist only for REWIND, FORWARD,
    // GESTUREACTIVE, SUBSCRIBETOFEEDBACK and HID_PRESS_RELEASE.
    RESETCONNECTION.OnDigitalPush.Add( new InputChangeHandlerWrapper( RESETCONNECTION_OnPush_0, false ) );
    NAVUP.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVUP_OnPush_1, true ) );
    NAVDOWN.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVDOWN_OnPush_2, true ) );
    NAVLEFT.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVLEFT_OnPush_3, true ) );
    NAVRIGHT.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVRIGHT_OnPush_4, true ) );
    NAVSELECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVSELECT_OnPush_5, true ) );
    NAVMENU.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVMENU_OnPush_6, true ) );
    NAVTOPMENU.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVTOPMENU_OnPush_7, true ) );
    NAVCONTEXTMENU.OnDigitalPush.Add( new InputChangeHandlerWrapper( NAVCONTEXTMENU_OnPush_8, true ) );
    PLAYPAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAYPAUSE_OnPush_9, true ) );
    PLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAY_OnPush_10, true ) );
    PAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( PAUSE_OnPush_11, true ) );
    STOP.OnDigitalPush.Add( new InputChangeHandlerWrapper( STOP_OnPush_12, true ) );
    REWIND.OnDigitalPush.Add( new InputChangeHandlerWrapper( REWIND_OnPush_13, true ) );
    REWIND.OnDigitalRelease.Add( new InputChangeHandlerWrapper( REWIND_OnRelease_14, true ) );
    FORWARD.OnDigitalPush.Add( new InputChangeHandlerWrapper( FORWARD_OnPush_15, true ) );
    FORWARD.OnDigitalRelease.Add( new InputChangeHandlerWrapper( FORWARD_OnRelease_16, true ) );
    NEXT.OnDigitalPush.Add( new InputChangeHandlerWrapper( NEXT_OnPush_17, true ) );
    PREVIOUS.OnDigitalPush.Add( new InputChangeHandlerWrapper( PREVIOUS_OnPush_18, true ) );
    KEYBOARDENTER.OnDigitalPush.Add( new InputChangeHandlerWrapper( KEYBOARDENTER_OnPush_19, true ) );
    KEYBOARDBACK.OnDigitalPush.Add( new InputChangeHandlerWrapper( KEYBOARDBACK_OnPush_20, true ) );
    KEYBOARDCLEAR.OnDigitalPush.Add( new InputChangeHandlerWrapper( KEYBOARDCLEAR_OnPush_21, true ) );
    // The keyboard string input uses OnSerialChange, so every new value from the program triggers
    // one KeyboardTextMessage call.
    KEYBOARDTEXT__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( KEYBOARDTEXT__DOLLAR___OnChange_22, true ) );
    GESTUREACTIVE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GESTUREACTIVE_OnPush_23, false ) );
    // The X and Y inputs are given the same handler, which always sends both current coordinates
    // together.
    GESTUREX__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( GESTUREX__POUND___OnChange_24, true ) );
    GESTUREY__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( GESTUREX__POUND___OnChange_24, true ) );
    GESTUREACTIVE.OnDigitalRelease.Add( new InputChangeHandlerWrapper( GESTUREACTIVE_OnRelease_25, false ) );
    // SETPOSITION reacts to every analog change, not only to a final value.
    SETPOSITION__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( SETPOSITION__POUND___OnChange_26, false ) );
    SUBSCRIBETOFEEDBACK.OnDigitalPush.Add( new InputChangeHandlerWrapper( SUBSCRIBETOFEEDBACK_OnPush_27, false ) );
    SUBSCRIBETOFEEDBACK.OnDigitalRelease.Add( new InputChangeHandlerWrapper( SUBSCRIBETOFEEDBACK_OnRelease_28, false ) );
    HID_PRESS_RELEASE.OnDigitalPush.Add( new InputChangeHandlerWrapper( HID_PRESS_RELEASE_OnPush_29, false ) );
    HID_PRESS_RELEASE.OnDigitalRelease.Add( new InputChangeHandlerWrapper( HID_PRESS_RELEASE_OnRelease_30, false ) );
    OPENTYPETOSIRI.OnDigitalPush.Add( new InputChangeHandlerWrapper( OPENTYPETOSIRI_OnPush_31, false ) );
    // The custom attribute list is populated before the NVRAM instance is assigned to the base
    // property.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the client the handlers use. Each call replaces G_ATVCLIENT with a new instance, and any
/// delegates attached by FunctionMain stay with the previous one.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_ATVCLIENT  = new Zenvatix.SimplSharp.AppleTvClient.AppleTvClient();
    
}

/// <summary>
/// Passes the instance name, reference ID and encoding to the base class. No signals or client are
/// created here; that happens in the two initialise methods.
/// </summary>
public UserModuleClass_APPLE_TV_CLIENT__ZENVATIX__V2_50 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}




/// <summary>
/// Returns 1 for null and 0 otherwise, an integer result rather than a bool.
/// </summary>
public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }

}

}
