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
        private static readonly ulong[] cubes = new ulong[]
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

        internal static void Compress(out Vector8<ulong> result, ref Vector8<ulong> state, ref Vector16<ulong> input)
        {
            ulong Atilt = state.Field1;
            ulong Btilt = state.Field2;
            ulong Ctilt = state.Field3;
            ulong Dtilt = state.Field4;
            ulong Etilt = state.Field5;
            ulong Ftilt = state.Field6;
            ulong Gtilt = state.Field7;
            ulong Htilt = state.Field8;
            ulong Wtilt = input.Field1;
            ulong Wtilt2 = input.Field2;
            ulong Wtilt3 = input.Field3;
            ulong Wtilt4 = input.Field4;
            ulong Wtilt5 = input.Field5;
            ulong Wtilt6 = input.Field6;
            ulong Wtilt7 = input.Field7;
            ulong Wtilt8 = input.Field8;
            ulong Wtilt9 = input.Field9;
            ulong Wtilt10 = input.Field10;
            ulong Wtilt11 = input.Field11;
            ulong Wtilt12 = input.Field12;
            ulong Wtilt13 = input.Field13;
            ulong Wtilt14 = input.Field14;
            ulong Wtilt15 = input.Field15;
            ulong Wtilt16 = input.Field16;
            int num = 0;
            while (true)
            {
                ulong tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt;
                ulong tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt2;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt3;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt4;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt5;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt6;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt7;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt8;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt9;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt10;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt11;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt12;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt13;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt14;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt15;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                tilt = Htilt + (Etilt >> 14 ^ Etilt << 50 ^ Etilt >> 18 ^ Etilt << 46 ^ Etilt >> 41 ^ Etilt << 23) + (Etilt & Ftilt ^ ~Etilt & Gtilt) + cubes[num] + Wtilt16;
                tilt2 = (Atilt >> 28 ^ Atilt << 36 ^ Atilt >> 34 ^ Atilt << 30 ^ Atilt >> 39 ^ Atilt << 25) + (Atilt & Btilt ^ Atilt & Ctilt ^ Btilt & Ctilt);
                Htilt = Gtilt;
                Gtilt = Ftilt;
                Ftilt = Etilt;
                Etilt = Dtilt + tilt;
                Dtilt = Ctilt;
                Ctilt = Btilt;
                Btilt = Atilt;
                Atilt = tilt + tilt2;
                num++;
                if (num == 80)
                {
                    break;
                }
                Wtilt += (Wtilt15 >> 19 ^ Wtilt15 << 45 ^ Wtilt15 >> 61 ^ Wtilt15 << 3 ^ Wtilt15 >> 6) + Wtilt10 + (Wtilt2 >> 1 ^ Wtilt2 << 63 ^ Wtilt2 >> 8 ^ Wtilt2 << 56 ^ Wtilt2 >> 7);
                Wtilt2 += (Wtilt16 >> 19 ^ Wtilt16 << 45 ^ Wtilt16 >> 61 ^ Wtilt16 << 3 ^ Wtilt16 >> 6) + Wtilt11 + (Wtilt3 >> 1 ^ Wtilt3 << 63 ^ Wtilt3 >> 8 ^ Wtilt3 << 56 ^ Wtilt3 >> 7);
                Wtilt3 += (Wtilt >> 19 ^ Wtilt << 45 ^ Wtilt >> 61 ^ Wtilt << 3 ^ Wtilt >> 6) + Wtilt12 + (Wtilt4 >> 1 ^ Wtilt4 << 63 ^ Wtilt4 >> 8 ^ Wtilt4 << 56 ^ Wtilt4 >> 7);
                Wtilt4 += (Wtilt2 >> 19 ^ Wtilt2 << 45 ^ Wtilt2 >> 61 ^ Wtilt2 << 3 ^ Wtilt2 >> 6) + Wtilt13 + (Wtilt5 >> 1 ^ Wtilt5 << 63 ^ Wtilt5 >> 8 ^ Wtilt5 << 56 ^ Wtilt5 >> 7);
                Wtilt5 += (Wtilt3 >> 19 ^ Wtilt3 << 45 ^ Wtilt3 >> 61 ^ Wtilt3 << 3 ^ Wtilt3 >> 6) + Wtilt14 + (Wtilt6 >> 1 ^ Wtilt6 << 63 ^ Wtilt6 >> 8 ^ Wtilt6 << 56 ^ Wtilt6 >> 7);
                Wtilt6 += (Wtilt4 >> 19 ^ Wtilt4 << 45 ^ Wtilt4 >> 61 ^ Wtilt4 << 3 ^ Wtilt4 >> 6) + Wtilt15 + (Wtilt7 >> 1 ^ Wtilt7 << 63 ^ Wtilt7 >> 8 ^ Wtilt7 << 56 ^ Wtilt7 >> 7);
                Wtilt7 += (Wtilt5 >> 19 ^ Wtilt5 << 45 ^ Wtilt5 >> 61 ^ Wtilt5 << 3 ^ Wtilt5 >> 6) + Wtilt16 + (Wtilt8 >> 1 ^ Wtilt8 << 63 ^ Wtilt8 >> 8 ^ Wtilt8 << 56 ^ Wtilt8 >> 7);
                Wtilt8 += (Wtilt6 >> 19 ^ Wtilt6 << 45 ^ Wtilt6 >> 61 ^ Wtilt6 << 3 ^ Wtilt6 >> 6) + Wtilt + (Wtilt9 >> 1 ^ Wtilt9 << 63 ^ Wtilt9 >> 8 ^ Wtilt9 << 56 ^ Wtilt9 >> 7);
                Wtilt9 += (Wtilt7 >> 19 ^ Wtilt7 << 45 ^ Wtilt7 >> 61 ^ Wtilt7 << 3 ^ Wtilt7 >> 6) + Wtilt2 + (Wtilt10 >> 1 ^ Wtilt10 << 63 ^ Wtilt10 >> 8 ^ Wtilt10 << 56 ^ Wtilt10 >> 7);
                Wtilt10 += (Wtilt8 >> 19 ^ Wtilt8 << 45 ^ Wtilt8 >> 61 ^ Wtilt8 << 3 ^ Wtilt8 >> 6) + Wtilt3 + (Wtilt11 >> 1 ^ Wtilt11 << 63 ^ Wtilt11 >> 8 ^ Wtilt11 << 56 ^ Wtilt11 >> 7);
                Wtilt11 += (Wtilt9 >> 19 ^ Wtilt9 << 45 ^ Wtilt9 >> 61 ^ Wtilt9 << 3 ^ Wtilt9 >> 6) + Wtilt4 + (Wtilt12 >> 1 ^ Wtilt12 << 63 ^ Wtilt12 >> 8 ^ Wtilt12 << 56 ^ Wtilt12 >> 7);
                Wtilt12 += (Wtilt10 >> 19 ^ Wtilt10 << 45 ^ Wtilt10 >> 61 ^ Wtilt10 << 3 ^ Wtilt10 >> 6) + Wtilt5 + (Wtilt13 >> 1 ^ Wtilt13 << 63 ^ Wtilt13 >> 8 ^ Wtilt13 << 56 ^ Wtilt13 >> 7);
                Wtilt13 += (Wtilt11 >> 19 ^ Wtilt11 << 45 ^ Wtilt11 >> 61 ^ Wtilt11 << 3 ^ Wtilt11 >> 6) + Wtilt6 + (Wtilt14 >> 1 ^ Wtilt14 << 63 ^ Wtilt14 >> 8 ^ Wtilt14 << 56 ^ Wtilt14 >> 7);
                Wtilt14 += (Wtilt12 >> 19 ^ Wtilt12 << 45 ^ Wtilt12 >> 61 ^ Wtilt12 << 3 ^ Wtilt12 >> 6) + Wtilt7 + (Wtilt15 >> 1 ^ Wtilt15 << 63 ^ Wtilt15 >> 8 ^ Wtilt15 << 56 ^ Wtilt15 >> 7);
                Wtilt15 += (Wtilt13 >> 19 ^ Wtilt13 << 45 ^ Wtilt13 >> 61 ^ Wtilt13 << 3 ^ Wtilt13 >> 6) + Wtilt8 + (Wtilt16 >> 1 ^ Wtilt16 << 63 ^ Wtilt16 >> 8 ^ Wtilt16 << 56 ^ Wtilt16 >> 7);
                Wtilt16 += (Wtilt14 >> 19 ^ Wtilt14 << 45 ^ Wtilt14 >> 61 ^ Wtilt14 << 3 ^ Wtilt14 >> 6) + Wtilt9 + (Wtilt >> 1 ^ Wtilt << 63 ^ Wtilt >> 8 ^ Wtilt << 56 ^ Wtilt >> 7);
            }
            result.Field1 = state.Field1 + Atilt;
            result.Field2 = state.Field2 + Btilt;
            result.Field3 = state.Field3 + Ctilt;
            result.Field4 = state.Field4 + Dtilt;
            result.Field5 = state.Field5 + Etilt;
            result.Field6 = state.Field6 + Ftilt;
            result.Field7 = state.Field7 + Gtilt;
            result.Field8 = state.Field8 + Htilt;
        }

        #endregion
    }
    #endregion SHA512
}
