/*
 * Holds the SHA-512 round constants, the initial hash state and the block compression function.
 * InitState fills an eight-word state, and Compress maps a state and one 16-word message block to
 * the next state. Hashing therefore starts from InitState and chains Compress over the blocks,
 * with each result becoming the state for the next call. Compress keeps the whole message schedule
 * in a rolling window of sixteen locals rather than an 80-entry array.
 */
#region Using Directives
using garbevo;
using System.Security.Cryptography;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp;
#endregion

namespace garbevo
{
    /// <summary> 
    /// Implementation of the SHA512 crypto hash which is FIPS-180-4 compliant
    /// </summary> 

    #region SHA512
    internal static class Sha512Core
    {
        #region Constants
        /// <summary>
        /// One 64-bit constant per round, indexed by the round counter from 0 through 79 in
        /// Compress. Any changed value makes the digest stop matching SHA-512.
        /// </summary>
        private static readonly ulong[] roundConstants = new ulong[]
		{
			4794697086780616226uL,
			8158064640168781261uL,
			13096744586834688815uL,
			16840607885511220156uL,
			4131703408338449720uL,
			6480981068601479193uL,
			10538285296894168987uL,
			12329834152419229976uL,
			15566598209576043074uL,
			1334009975649890238uL,
			2608012711638119052uL,
			6128411473006802146uL,
			8268148722764581231uL,
			9286055187155687089uL,
			11230858885718282805uL,
			13951009754708518548uL,
			16472876342353939154uL,
			17275323862435702243uL,
			1135362057144423861uL,
			2597628984639134821uL,
			3308224258029322869uL,
			5365058923640841347uL,
			6679025012923562964uL,
			8573033837759648693uL,
			10970295158949994411uL,
			12119686244451234320uL,
			12683024718118986047uL,
			13788192230050041572uL,
			14330467153632333762uL,
			15395433587784984357uL,
			489312712824947311uL,
			1452737877330783856uL,
			2861767655752347644uL,
			3322285676063803686uL,
			5560940570517711597uL,
			5996557281743188959uL,
			7280758554555802590uL,
			8532644243296465576uL,
			9350256976987008742uL,
			10552545826968843579uL,
			11727347734174303076uL,
			12113106623233404929uL,
			14000437183269869457uL,
			14369950271660146224uL,
			15101387698204529176uL,
			15463397548674623760uL,
			17586052441742319658uL,
			1182934255886127544uL,
			1847814050463011016uL,
			2177327727835720531uL,
			2830643537854262169uL,
			3796741975233480872uL,
			4115178125766777443uL,
			5681478168544905931uL,
			6601373596472566643uL,
			7507060721942968483uL,
			8399075790359081724uL,
			8693463985226723168uL,
			9568029438360202098uL,
			10144078919501101548uL,
			10430055236837252648uL,
			11840083180663258601uL,
			13761210420658862357uL,
			14299343276471374635uL,
			14566680578165727644uL,
			15097957966210449927uL,
			16922976911328602910uL,
			17689382322260857208uL,
			500013540394364858uL,
			748580250866718886uL,
			1242879168328830382uL,
			1977374033974150939uL,
			2944078676154940804uL,
			3659926193048069267uL,
			4368137639120453308uL,
			4836135668995329356uL,
			5532061633213252278uL,
			6448918945643986474uL,
			6902733635092675308uL,
			7801388544844847127uL
		};
        #endregion Constants

        #region Static methods - SHA512 block specialisations
        /// <summary>
        /// Sets the eight starting hash words; each new hash must begin from these before its first
        /// Compress.
        /// </summary>
        internal static void InitState(out Vector8<ulong> state)
        {
            state.Field1 = 7640891576956012808uL;
            state.Field2 = 13503953896175478587uL;
            state.Field3 = 4354685564936845355uL;
            state.Field4 = 11912009170470909681uL;
            state.Field5 = 5840696475078001361uL;
            state.Field6 = 11170449401992604703uL;
            state.Field7 = 2270897969802886507uL;
            state.Field8 = 6620516959819538809uL;
        }

        /// <summary>
        /// Runs the 80 rounds on one block and writes state plus the final working variables into
        /// result. state and input are read but never written, and every addition wraps modulo
        /// 2^64.
        /// </summary>
        internal static void Compress(out Vector8<ulong> result, ref Vector8<ulong> state, ref Vector16<ulong> input)
        {
            // a through h are the working variables, loaded from the current chaining state.
            ulong a = state.Field1;
            ulong b = state.Field2;
            ulong c = state.Field3;
            ulong d = state.Field4;
            ulong e = state.Field5;
            ulong f = state.Field6;
            ulong g = state.Field7;
            ulong h = state.Field8;
            // w0 to w15 form a rolling 16-word window of the message schedule, starting as the
            // block's words W0 to W15.
            ulong w0 = input.Field1;
            ulong w1 = input.Field2;
            ulong w2 = input.Field3;
            ulong w3 = input.Field4;
            ulong w4 = input.Field5;
            ulong w5 = input.Field6;
            ulong w6 = input.Field7;
            ulong w7 = input.Field8;
            ulong w8 = input.Field9;
            ulong w9 = input.Field10;
            ulong w10 = input.Field11;
            ulong w11 = input.Field12;
            ulong w12 = input.Field13;
            ulong w13 = input.Field14;
            ulong w14 = input.Field15;
            ulong w15 = input.Field16;
            // The loop body is 16 unrolled rounds, each round using the window word in its own
            // position. The loop therefore runs five times: it refills the window after rounds 16,
            // 32, 48 and 64 and stops at 80.
            int round = 0;
            while (true)
            {
                // t1 = h + Σ1(e) + Ch(e,f,g) + K[round] + W. Each x >> n ^ x << (64 - n) pair is a
                // rotate right by n, so Σ1 rotates e by 14, 18 and 41. Ch takes bits of f where e
                // has a 1 and bits of g where e has a 0.
                ulong t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w0;
                // t2 = Σ0(a) + Maj(a,b,c), where Σ0 rotates a by 28, 34 and 39 and Maj takes the
                // majority bit of a, b and c.
                ulong t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                // Moving each variable down one place, then setting e = d + t1 and a = t1 + t2,
                // completes a round. The order matters because each line reads a variable before
                // the next line overwrites it.
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w1;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w2;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w3;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w4;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w5;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w6;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w7;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w8;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w9;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w10;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w11;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w12;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w13;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w14;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                // The sixteenth round of the group uses w15, after which the round counter is a
                // multiple of 16.
                t1 = h + (e >> 14 ^ e << 50 ^ e >> 18 ^ e << 46 ^ e >> 41 ^ e << 23) + (e & f ^ ~e & g) + roundConstants[round] + w15;
                t2 = (a >> 28 ^ a << 36 ^ a >> 34 ^ a << 30 ^ a >> 39 ^ a << 25) + (a & b ^ a & c ^ b & c);
                h = g;
                g = f;
                f = e;
                e = d + t1;
                d = c;
                c = b;
                b = a;
                a = t1 + t2;
                round++;
                // After round 80 the schedule is not extended, since no further words are needed.
                if (round == 80)
                {
                    break;
                }
                // Computes W[t] = σ1(W[t-2]) + W[t-7] + σ0(W[t-15]) + W[t-16] in place: before the
                // update, w0 holds W[t-16], w14 holds W[t-2], w9 holds W[t-7] and w1 holds
                // W[t-15]. σ1 is rotate 19, rotate 61 and shift 6, while σ0 is rotate 1, rotate 8
                // and shift 7.
                w0 += (w14 >> 19 ^ w14 << 45 ^ w14 >> 61 ^ w14 << 3 ^ w14 >> 6) + w9 + (w1 >> 1 ^ w1 << 63 ^ w1 >> 8 ^ w1 << 56 ^ w1 >> 7);
                w1 += (w15 >> 19 ^ w15 << 45 ^ w15 >> 61 ^ w15 << 3 ^ w15 >> 6) + w10 + (w2 >> 1 ^ w2 << 63 ^ w2 >> 8 ^ w2 << 56 ^ w2 >> 7);
                // From here the t-2 terms, and from w7 on the t-7 terms too, read words already
                // replaced above. These are the newest schedule entries, which is what the formula
                // needs, so the order of these sixteen lines must not change.
                w2 += (w0 >> 19 ^ w0 << 45 ^ w0 >> 61 ^ w0 << 3 ^ w0 >> 6) + w11 + (w3 >> 1 ^ w3 << 63 ^ w3 >> 8 ^ w3 << 56 ^ w3 >> 7);
                w3 += (w1 >> 19 ^ w1 << 45 ^ w1 >> 61 ^ w1 << 3 ^ w1 >> 6) + w12 + (w4 >> 1 ^ w4 << 63 ^ w4 >> 8 ^ w4 << 56 ^ w4 >> 7);
                w4 += (w2 >> 19 ^ w2 << 45 ^ w2 >> 61 ^ w2 << 3 ^ w2 >> 6) + w13 + (w5 >> 1 ^ w5 << 63 ^ w5 >> 8 ^ w5 << 56 ^ w5 >> 7);
                w5 += (w3 >> 19 ^ w3 << 45 ^ w3 >> 61 ^ w3 << 3 ^ w3 >> 6) + w14 + (w6 >> 1 ^ w6 << 63 ^ w6 >> 8 ^ w6 << 56 ^ w6 >> 7);
                w6 += (w4 >> 19 ^ w4 << 45 ^ w4 >> 61 ^ w4 << 3 ^ w4 >> 6) + w15 + (w7 >> 1 ^ w7 << 63 ^ w7 >> 8 ^ w7 << 56 ^ w7 >> 7);
                w7 += (w5 >> 19 ^ w5 << 45 ^ w5 >> 61 ^ w5 << 3 ^ w5 >> 6) + w0 + (w8 >> 1 ^ w8 << 63 ^ w8 >> 8 ^ w8 << 56 ^ w8 >> 7);
                w8 += (w6 >> 19 ^ w6 << 45 ^ w6 >> 61 ^ w6 << 3 ^ w6 >> 6) + w1 + (w9 >> 1 ^ w9 << 63 ^ w9 >> 8 ^ w9 << 56 ^ w9 >> 7);
                w9 += (w7 >> 19 ^ w7 << 45 ^ w7 >> 61 ^ w7 << 3 ^ w7 >> 6) + w2 + (w10 >> 1 ^ w10 << 63 ^ w10 >> 8 ^ w10 << 56 ^ w10 >> 7);
                w10 += (w8 >> 19 ^ w8 << 45 ^ w8 >> 61 ^ w8 << 3 ^ w8 >> 6) + w3 + (w11 >> 1 ^ w11 << 63 ^ w11 >> 8 ^ w11 << 56 ^ w11 >> 7);
                w11 += (w9 >> 19 ^ w9 << 45 ^ w9 >> 61 ^ w9 << 3 ^ w9 >> 6) + w4 + (w12 >> 1 ^ w12 << 63 ^ w12 >> 8 ^ w12 << 56 ^ w12 >> 7);
                w12 += (w10 >> 19 ^ w10 << 45 ^ w10 >> 61 ^ w10 << 3 ^ w10 >> 6) + w5 + (w13 >> 1 ^ w13 << 63 ^ w13 >> 8 ^ w13 << 56 ^ w13 >> 7);
                w13 += (w11 >> 19 ^ w11 << 45 ^ w11 >> 61 ^ w11 << 3 ^ w11 >> 6) + w6 + (w14 >> 1 ^ w14 << 63 ^ w14 >> 8 ^ w14 << 56 ^ w14 >> 7);
                w14 += (w12 >> 19 ^ w12 << 45 ^ w12 >> 61 ^ w12 << 3 ^ w12 >> 6) + w7 + (w15 >> 1 ^ w15 << 63 ^ w15 >> 8 ^ w15 << 56 ^ w15 >> 7);
                w15 += (w13 >> 19 ^ w13 << 45 ^ w13 >> 61 ^ w13 << 3 ^ w13 >> 6) + w8 + (w0 >> 1 ^ w0 << 63 ^ w0 >> 8 ^ w0 << 56 ^ w0 >> 7);
            }
            // Feed-forward: adding the block's starting state to the working variables gives the
            // new chaining value.
            result.Field1 = state.Field1 + a;
            result.Field2 = state.Field2 + b;
            result.Field3 = state.Field3 + c;
            result.Field4 = state.Field4 + d;
            result.Field5 = state.Field5 + e;
            result.Field6 = state.Field6 + f;
            result.Field7 = state.Field7 + g;
            result.Field8 = state.Field8 + h;
        }

        #endregion
    }
    #endregion SHA512
}
