/*
 * Serves a fixed table of 305 text values from one shared UTF-8 byte buffer, decoding each value
 * on its first request and returning the cached copy after that. Every accessor passes a slot
 * index, a byte offset and a byte length to Load, which decodes that slice, stores it in the
 * matching CachedStrings slot and returns it. The slices tile the buffer end to end, from offset 0
 * up to 80138, so both static arrays must be assigned before any accessor runs. The views call a
 * few of these accessors for window titles, console output and control names.
 */
using System.Text;
namespace Resources
{
    /// <summary>
    /// Every member is static, so the decoded cache is shared by all callers in the process.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Source bytes for every entry. It must hold at least 80138 bytes, the end of the last
        /// slice (80114 + 24), or decoding the later entries throws ArgumentOutOfRangeException
        /// from GetString. While it is null, every first decode throws ArgumentNullException.
        /// </summary>
        internal static byte[] Utf8Data ;
        /// <summary>
        /// Per-index cache that each accessor reads before decoding. It needs at least 305 slots
        /// (indices 0 to 304), and a null slot means the value is not decoded yet. If the array
        /// itself is null, the very first read throws NullReferenceException before Load is
        /// reached.
        /// </summary>
        internal static string[] CachedStrings ;

        /// <summary>
        /// Decodes length bytes starting at offset as UTF-8, then stores the result at index so
        /// that the accessor's ?? check finds it next time. Lengths count bytes, not characters, so
        /// a slice holding multi-byte characters yields a shorter string. A slice boundary inside a
        /// multi-byte sequence would decode those bytes as replacement characters. Two callers
        /// racing on an empty slot can both decode; each gets an equal string and the later store
        /// stays.
        /// </summary>
        private static string Load(int index, int offset, int length) { string value = System.Text.Encoding.UTF8.GetString(Utf8Data, offset, length); CachedStrings[index] = value; return value; }
/// <summary>
/// First entry, bytes 0 to 3. The first argument to Load must equal the slot read on the left of
/// ??, here 0; otherwise the value is cached in a slot this accessor never reads, and it is decoded
/// on every call.
/// </summary>
public static string Text0() => CachedStrings[0] ?? Load(0, 0, 4);

public static string Text1() => CachedStrings[1] ?? Load(1, 4, 4);

/// <summary>
/// Nine bytes from offset 8, ending at byte 16. The next offset, 17, is exactly 8 + 9, and every
/// later accessor keeps this rule of starting where its predecessor ends.
/// </summary>
public static string Text2() => CachedStrings[2] ?? Load(2, 8, 9);

public static string Text3() => CachedStrings[3] ?? Load(3, 17, 6);

public static string Text4() => CachedStrings[4] ?? Load(4, 23, 7);

public static string Text5() => CachedStrings[5] ?? Load(5, 30, 11);

public static string Text6() => CachedStrings[6] ?? Load(6, 41, 2);

public static string Text7() => CachedStrings[7] ?? Load(7, 43, 11);

public static string Text8() => CachedStrings[8] ?? Load(8, 54, 7);

public static string Text9() => CachedStrings[9] ?? Load(9, 61, 6);

public static string Text10() => CachedStrings[10] ?? Load(10, 67, 6);

public static string Text11() => CachedStrings[11] ?? Load(11, 73, 2);

public static string Text12() => CachedStrings[12] ?? Load(12, 75, 7);

/// <summary>
/// Twelve bytes from 82, covering 82 to 93, so Text14 starts at 94.
/// </summary>
public static string Text13() => CachedStrings[13] ?? Load(13, 82, 12);

public static string Text14() => CachedStrings[14] ?? Load(14, 94, 4);

public static string Text15() => CachedStrings[15] ?? Load(15, 98, 9);

public static string Text16() => CachedStrings[16] ?? Load(16, 107, 3);

public static string Text17() => CachedStrings[17] ?? Load(17, 110, 9);

public static string Text18() => CachedStrings[18] ?? Load(18, 119, 14);

/// <summary>
/// Covers bytes 133 to 138; Text20 then begins at 133 + 6 = 139.
/// </summary>
public static string Text19() => CachedStrings[19] ?? Load(19, 133, 6);

public static string Text20() => CachedStrings[20] ?? Load(20, 139, 14);

public static string Text21() => CachedStrings[21] ?? Load(21, 153, 10);

public static string Text22() => CachedStrings[22] ?? Load(22, 163, 6);

public static string Text23() => CachedStrings[23] ?? Load(23, 169, 8);

public static string Text24() => CachedStrings[24] ?? Load(24, 177, 8);

public static string Text25() => CachedStrings[25] ?? Load(25, 185, 6);

public static string Text26() => CachedStrings[26] ?? Load(26, 191, 7);

public static string Text27() => CachedStrings[27] ?? Load(27, 198, 8);

public static string Text28() => CachedStrings[28] ?? Load(28, 206, 8);

public static string Text29() => CachedStrings[29] ?? Load(29, 214, 8);

public static string Text30() => CachedStrings[30] ?? Load(30, 222, 3);

public static string Text31() => CachedStrings[31] ?? Load(31, 225, 3);

public static string Text32() => CachedStrings[32] ?? Load(32, 228, 4);

public static string Text33() => CachedStrings[33] ?? Load(33, 232, 12);

public static string Text34() => CachedStrings[34] ?? Load(34, 244, 10);

/// <summary>
/// By far the largest slice: bytes 254 through 74900, about 93% of the 80138-byte buffer. Once
/// decoded it stays referenced from slot 35 for as long as that slot keeps it.
/// </summary>
public static string Text35() => CachedStrings[35] ?? Load(35, 254, 74647);

/// <summary>
/// Starts at 254 + 74647 = 74901, the first byte after the large Text35 slice.
/// </summary>
public static string Text36() => CachedStrings[36] ?? Load(36, 74901, 8);

public static string Text37() => CachedStrings[37] ?? Load(37, 74909, 7);

public static string Text38() => CachedStrings[38] ?? Load(38, 74916, 5);

public static string Text39() => CachedStrings[39] ?? Load(39, 74921, 2);

public static string Text40() => CachedStrings[40] ?? Load(40, 74923, 6);

public static string Text41() => CachedStrings[41] ?? Load(41, 74929, 8);

public static string Text42() => CachedStrings[42] ?? Load(42, 74937, 10);

public static string Text43() => CachedStrings[43] ?? Load(43, 74947, 7);

public static string Text44() => CachedStrings[44] ?? Load(44, 74954, 3);

public static string Text45() => CachedStrings[45] ?? Load(45, 74957, 8);

public static string Text46() => CachedStrings[46] ?? Load(46, 74965, 6);

public static string Text47() => CachedStrings[47] ?? Load(47, 74971, 11);

/// <summary>
/// Twenty-two bytes from 74982, ending at 75003; Text49 starts at 75004.
/// </summary>
public static string Text48() => CachedStrings[48] ?? Load(48, 74982, 22);

public static string Text49() => CachedStrings[49] ?? Load(49, 75004, 14);

public static string Text50() => CachedStrings[50] ?? Load(50, 75018, 21);

public static string Text51() => CachedStrings[51] ?? Load(51, 75039, 15);

public static string Text52() => CachedStrings[52] ?? Load(52, 75054, 16);

public static string Text53() => CachedStrings[53] ?? Load(53, 75070, 2);

public static string Text54() => CachedStrings[54] ?? Load(54, 75072, 5);

public static string Text55() => CachedStrings[55] ?? Load(55, 75077, 4);

public static string Text56() => CachedStrings[56] ?? Load(56, 75081, 3);

public static string Text57() => CachedStrings[57] ?? Load(57, 75084, 3);

/// <summary>
/// Two bytes, 75087 and 75088.
/// </summary>
public static string Text58() => CachedStrings[58] ?? Load(58, 75087, 2);

public static string Text59() => CachedStrings[59] ?? Load(59, 75089, 3);

public static string Text60() => CachedStrings[60] ?? Load(60, 75092, 5);

public static string Text61() => CachedStrings[61] ?? Load(61, 75097, 7);

public static string Text62() => CachedStrings[62] ?? Load(62, 75104, 3);

public static string Text63() => CachedStrings[63] ?? Load(63, 75107, 3);

public static string Text64() => CachedStrings[64] ?? Load(64, 75110, 4);

public static string Text65() => CachedStrings[65] ?? Load(65, 75114, 3);

/// <summary>
/// Covers 75117 to 75162; its 46 bytes match the length of Text87.
/// </summary>
public static string Text66() => CachedStrings[66] ?? Load(66, 75117, 46);

public static string Text67() => CachedStrings[67] ?? Load(67, 75163, 50);

public static string Text68() => CachedStrings[68] ?? Load(68, 75213, 6);

public static string Text69() => CachedStrings[69] ?? Load(69, 75219, 8);

public static string Text70() => CachedStrings[70] ?? Load(70, 75227, 4);

public static string Text71() => CachedStrings[71] ?? Load(71, 75231, 4);

public static string Text72() => CachedStrings[72] ?? Load(72, 75235, 4);

public static string Text73() => CachedStrings[73] ?? Load(73, 75239, 6);

public static string Text74() => CachedStrings[74] ?? Load(74, 75245, 5);

public static string Text75() => CachedStrings[75] ?? Load(75, 75250, 4);

public static string Text76() => CachedStrings[76] ?? Load(76, 75254, 5);

public static string Text77() => CachedStrings[77] ?? Load(77, 75259, 8);

/// <summary>
/// A single byte at 75267; Text79 takes the next one, 75268.
/// </summary>
public static string Text78() => CachedStrings[78] ?? Load(78, 75267, 1);

public static string Text79() => CachedStrings[79] ?? Load(79, 75268, 1);

public static string Text80() => CachedStrings[80] ?? Load(80, 75269, 4);

public static string Text81() => CachedStrings[81] ?? Load(81, 75273, 17);

public static string Text82() => CachedStrings[82] ?? Load(82, 75290, 3);

public static string Text83() => CachedStrings[83] ?? Load(83, 75293, 4);

public static string Text84() => CachedStrings[84] ?? Load(84, 75297, 4);

public static string Text85() => CachedStrings[85] ?? Load(85, 75301, 3);

public static string Text86() => CachedStrings[86] ?? Load(86, 75304, 4);

public static string Text87() => CachedStrings[87] ?? Load(87, 75308, 46);

/// <summary>
/// Zero length, so GetString returns an empty string. That result is non-null, so it is cached and
/// later calls skip Load like any other entry.
/// </summary>
public static string Text88() => CachedStrings[88] ?? Load(88, 75354, 0);

/// <summary>
/// Shares offset 75354 with Text88, because that zero-length predecessor consumed no bytes (75354 +
/// 0).
/// </summary>
public static string Text89() => CachedStrings[89] ?? Load(89, 75354, 2);

public static string Text90() => CachedStrings[90] ?? Load(90, 75356, 2);

public static string Text91() => CachedStrings[91] ?? Load(91, 75358, 2);

public static string Text92() => CachedStrings[92] ?? Load(92, 75360, 4);

public static string Text93() => CachedStrings[93] ?? Load(93, 75364, 31);

public static string Text94() => CachedStrings[94] ?? Load(94, 75395, 8);

public static string Text95() => CachedStrings[95] ?? Load(95, 75403, 32);

public static string Text96() => CachedStrings[96] ?? Load(96, 75435, 8);

public static string Text97() => CachedStrings[97] ?? Load(97, 75443, 32);

public static string Text98() => CachedStrings[98] ?? Load(98, 75475, 4);

public static string Text99() => CachedStrings[99] ?? Load(99, 75479, 29);

public static string Text100() => CachedStrings[100] ?? Load(100, 75508, 27);

public static string Text101() => CachedStrings[101] ?? Load(101, 75535, 9);

public static string Text102() => CachedStrings[102] ?? Load(102, 75544, 25);

public static string Text103() => CachedStrings[103] ?? Load(103, 75569, 2);

public static string Text104() => CachedStrings[104] ?? Load(104, 75571, 9);

public static string Text105() => CachedStrings[105] ?? Load(105, 75580, 36);

public static string Text106() => CachedStrings[106] ?? Load(106, 75616, 55);

public static string Text107() => CachedStrings[107] ?? Load(107, 75671, 35);

/// <summary>
/// One byte at 75706. OnItemSelected appends it to the path it writes to the console.
/// </summary>
public static string Text108() => CachedStrings[108] ?? Load(108, 75706, 1);

public static string Text109() => CachedStrings[109] ?? Load(109, 75707, 36);

public static string Text110() => CachedStrings[110] ?? Load(110, 75743, 4);

public static string Text111() => CachedStrings[111] ?? Load(111, 75747, 4);

public static string Text112() => CachedStrings[112] ?? Load(112, 75751, 3);

public static string Text113() => CachedStrings[113] ?? Load(113, 75754, 4);

public static string Text114() => CachedStrings[114] ?? Load(114, 75758, 3);

public static string Text115() => CachedStrings[115] ?? Load(115, 75761, 4);

public static string Text116() => CachedStrings[116] ?? Load(116, 75765, 55);

public static string Text117() => CachedStrings[117] ?? Load(117, 75820, 23);

public static string Text118() => CachedStrings[118] ?? Load(118, 75843, 17);

public static string Text119() => CachedStrings[119] ?? Load(119, 75860, 32);

/// <summary>
/// Thirty-six bytes from 75892, ending at 75927; Text121 starts at 75928.
/// </summary>
public static string Text120() => CachedStrings[120] ?? Load(120, 75892, 36);

public static string Text121() => CachedStrings[121] ?? Load(121, 75928, 2);

public static string Text122() => CachedStrings[122] ?? Load(122, 75930, 42);

public static string Text123() => CachedStrings[123] ?? Load(123, 75972, 13);

public static string Text124() => CachedStrings[124] ?? Load(124, 75985, 13);

public static string Text125() => CachedStrings[125] ?? Load(125, 75998, 7);

public static string Text126() => CachedStrings[126] ?? Load(126, 76005, 13);

public static string Text127() => CachedStrings[127] ?? Load(127, 76018, 13);

public static string Text128() => CachedStrings[128] ?? Load(128, 76031, 7);

public static string Text129() => CachedStrings[129] ?? Load(129, 76038, 14);

public static string Text130() => CachedStrings[130] ?? Load(130, 76052, 11);

public static string Text131() => CachedStrings[131] ?? Load(131, 76063, 10);

public static string Text132() => CachedStrings[132] ?? Load(132, 76073, 12);

public static string Text133() => CachedStrings[133] ?? Load(133, 76085, 11);

public static string Text134() => CachedStrings[134] ?? Load(134, 76096, 10);

public static string Text135() => CachedStrings[135] ?? Load(135, 76106, 11);

public static string Text136() => CachedStrings[136] ?? Load(136, 76117, 11);

public static string Text137() => CachedStrings[137] ?? Load(137, 76128, 13);

public static string Text138() => CachedStrings[138] ?? Load(138, 76141, 17);

public static string Text139() => CachedStrings[139] ?? Load(139, 76158, 13);

public static string Text140() => CachedStrings[140] ?? Load(140, 76171, 11);

public static string Text141() => CachedStrings[141] ?? Load(141, 76182, 14);

public static string Text142() => CachedStrings[142] ?? Load(142, 76196, 10);

/// <summary>
/// Three bytes, 76206 to 76208.
/// </summary>
public static string Text143() => CachedStrings[143] ?? Load(143, 76206, 3);

public static string Text144() => CachedStrings[144] ?? Load(144, 76209, 10);

public static string Text145() => CachedStrings[145] ?? Load(145, 76219, 20);

public static string Text146() => CachedStrings[146] ?? Load(146, 76239, 9);

public static string Text147() => CachedStrings[147] ?? Load(147, 76248, 16);

public static string Text148() => CachedStrings[148] ?? Load(148, 76264, 26);

public static string Text149() => CachedStrings[149] ?? Load(149, 76290, 36);

public static string Text150() => CachedStrings[150] ?? Load(150, 76326, 21);

public static string Text151() => CachedStrings[151] ?? Load(151, 76347, 33);

public static string Text152() => CachedStrings[152] ?? Load(152, 76380, 31);

public static string Text153() => CachedStrings[153] ?? Load(153, 76411, 27);

public static string Text154() => CachedStrings[154] ?? Load(154, 76438, 27);

public static string Text155() => CachedStrings[155] ?? Load(155, 76465, 17);

public static string Text156() => CachedStrings[156] ?? Load(156, 76482, 11);

public static string Text157() => CachedStrings[157] ?? Load(157, 76493, 28);

public static string Text158() => CachedStrings[158] ?? Load(158, 76521, 28);

public static string Text159() => CachedStrings[159] ?? Load(159, 76549, 20);

public static string Text160() => CachedStrings[160] ?? Load(160, 76569, 27);

public static string Text161() => CachedStrings[161] ?? Load(161, 76596, 8);

public static string Text162() => CachedStrings[162] ?? Load(162, 76604, 30);

public static string Text163() => CachedStrings[163] ?? Load(163, 76634, 14);

public static string Text164() => CachedStrings[164] ?? Load(164, 76648, 26);

public static string Text165() => CachedStrings[165] ?? Load(165, 76674, 5);

public static string Text166() => CachedStrings[166] ?? Load(166, 76679, 2);

public static string Text167() => CachedStrings[167] ?? Load(167, 76681, 2);

/// <summary>
/// One byte at 76683; Text169 takes 76684.
/// </summary>
public static string Text168() => CachedStrings[168] ?? Load(168, 76683, 1);

public static string Text169() => CachedStrings[169] ?? Load(169, 76684, 1);

public static string Text170() => CachedStrings[170] ?? Load(170, 76685, 9);

public static string Text171() => CachedStrings[171] ?? Load(171, 76694, 55);

public static string Text172() => CachedStrings[172] ?? Load(172, 76749, 4);

public static string Text173() => CachedStrings[173] ?? Load(173, 76753, 7);

public static string Text174() => CachedStrings[174] ?? Load(174, 76760, 2);

public static string Text175() => CachedStrings[175] ?? Load(175, 76762, 3);

public static string Text176() => CachedStrings[176] ?? Load(176, 76765, 2);

public static string Text177() => CachedStrings[177] ?? Load(177, 76767, 6);

public static string Text178() => CachedStrings[178] ?? Load(178, 76773, 9);

public static string Text179() => CachedStrings[179] ?? Load(179, 76782, 2);

/// <summary>
/// The first of five one-byte entries, Text180 to Text184, at offsets 76784 to 76788, each one past
/// the previous.
/// </summary>
public static string Text180() => CachedStrings[180] ?? Load(180, 76784, 1);

public static string Text181() => CachedStrings[181] ?? Load(181, 76785, 1);

public static string Text182() => CachedStrings[182] ?? Load(182, 76786, 1);

public static string Text183() => CachedStrings[183] ?? Load(183, 76787, 1);

public static string Text184() => CachedStrings[184] ?? Load(184, 76788, 1);

/// <summary>
/// Covers 388 bytes, 76789 to 77176, so Text186 starts at 77177.
/// </summary>
public static string Text185() => CachedStrings[185] ?? Load(185, 76789, 388);

public static string Text186() => CachedStrings[186] ?? Load(186, 77177, 4);

public static string Text187() => CachedStrings[187] ?? Load(187, 77181, 4);

public static string Text188() => CachedStrings[188] ?? Load(188, 77185, 4);

public static string Text189() => CachedStrings[189] ?? Load(189, 77189, 4);

public static string Text190() => CachedStrings[190] ?? Load(190, 77193, 9);

public static string Text191() => CachedStrings[191] ?? Load(191, 77202, 4);

public static string Text192() => CachedStrings[192] ?? Load(192, 77206, 11);

public static string Text193() => CachedStrings[193] ?? Load(193, 77217, 2);

public static string Text194() => CachedStrings[194] ?? Load(194, 77219, 4);

public static string Text195() => CachedStrings[195] ?? Load(195, 77223, 8);

/// <summary>
/// Four bytes from 77231. PatchSelectWindow inserts it between the markup title and the assembly
/// version.
/// </summary>
public static string Text196() => CachedStrings[196] ?? Load(196, 77231, 4);

public static string Text197() => CachedStrings[197] ?? Load(197, 77235, 26);

public static string Text198() => CachedStrings[198] ?? Load(198, 77261, 22);

public static string Text199() => CachedStrings[199] ?? Load(199, 77283, 21);

public static string Text200() => CachedStrings[200] ?? Load(200, 77304, 24);

public static string Text201() => CachedStrings[201] ?? Load(201, 77328, 19);

public static string Text202() => CachedStrings[202] ?? Load(202, 77347, 21);

public static string Text203() => CachedStrings[203] ?? Load(203, 77368, 16);

public static string Text204() => CachedStrings[204] ?? Load(204, 77384, 27);

public static string Text205() => CachedStrings[205] ?? Load(205, 77411, 19);

public static string Text206() => CachedStrings[206] ?? Load(206, 77430, 24);

public static string Text207() => CachedStrings[207] ?? Load(207, 77454, 24);

public static string Text208() => CachedStrings[208] ?? Load(208, 77478, 12);

public static string Text209() => CachedStrings[209] ?? Load(209, 77490, 8);

public static string Text210() => CachedStrings[210] ?? Load(210, 77498, 12);

/// <summary>
/// Two bytes, 77510 and 77511.
/// </summary>
public static string Text211() => CachedStrings[211] ?? Load(211, 77510, 2);

public static string Text212() => CachedStrings[212] ?? Load(212, 77512, 1);

public static string Text213() => CachedStrings[213] ?? Load(213, 77513, 2);

public static string Text214() => CachedStrings[214] ?? Load(214, 77515, 10);

public static string Text215() => CachedStrings[215] ?? Load(215, 77525, 14);

public static string Text216() => CachedStrings[216] ?? Load(216, 77539, 12);

public static string Text217() => CachedStrings[217] ?? Load(217, 77551, 14);

public static string Text218() => CachedStrings[218] ?? Load(218, 77565, 44);

public static string Text219() => CachedStrings[219] ?? Load(219, 77609, 6);

public static string Text220() => CachedStrings[220] ?? Load(220, 77615, 43);

public static string Text221() => CachedStrings[221] ?? Load(221, 77658, 49);

public static string Text222() => CachedStrings[222] ?? Load(222, 77707, 5);

public static string Text223() => CachedStrings[223] ?? Load(223, 77712, 5);

public static string Text224() => CachedStrings[224] ?? Load(224, 77717, 9);

public static string Text225() => CachedStrings[225] ?? Load(225, 77726, 6);

public static string Text226() => CachedStrings[226] ?? Load(226, 77732, 10);

public static string Text227() => CachedStrings[227] ?? Load(227, 77742, 18);

public static string Text228() => CachedStrings[228] ?? Load(228, 77760, 17);

public static string Text229() => CachedStrings[229] ?? Load(229, 77777, 11);

public static string Text230() => CachedStrings[230] ?? Load(230, 77788, 21);

public static string Text231() => CachedStrings[231] ?? Load(231, 77809, 14);

public static string Text232() => CachedStrings[232] ?? Load(232, 77823, 26);

public static string Text233() => CachedStrings[233] ?? Load(233, 77849, 32);

public static string Text234() => CachedStrings[234] ?? Load(234, 77881, 11);

/// <summary>
/// Fifteen bytes from 77892. PatchSelectWindow appends it after the version number in the title.
/// </summary>
public static string Text235() => CachedStrings[235] ?? Load(235, 77892, 15);

public static string Text236() => CachedStrings[236] ?? Load(236, 77907, 13);

public static string Text237() => CachedStrings[237] ?? Load(237, 77920, 15);

public static string Text238() => CachedStrings[238] ?? Load(238, 77935, 18);

public static string Text239() => CachedStrings[239] ?? Load(239, 77953, 15);

public static string Text240() => CachedStrings[240] ?? Load(240, 77968, 15);

public static string Text241() => CachedStrings[241] ?? Load(241, 77983, 15);

public static string Text242() => CachedStrings[242] ?? Load(242, 77998, 2);

public static string Text243() => CachedStrings[243] ?? Load(243, 78000, 15);

/// <summary>
/// One byte at 78015.
/// </summary>
public static string Text244() => CachedStrings[244] ?? Load(244, 78015, 1);

public static string Text245() => CachedStrings[245] ?? Load(245, 78016, 2);

public static string Text246() => CachedStrings[246] ?? Load(246, 78018, 17);

public static string Text247() => CachedStrings[247] ?? Load(247, 78035, 17);

public static string Text248() => CachedStrings[248] ?? Load(248, 78052, 17);

public static string Text249() => CachedStrings[249] ?? Load(249, 78069, 4);

public static string Text250() => CachedStrings[250] ?? Load(250, 78073, 87);

public static string Text251() => CachedStrings[251] ?? Load(251, 78160, 28);

/// <summary>
/// Two bytes from 78188. OnItemSelected places it after the row name in its output path.
/// </summary>
public static string Text252() => CachedStrings[252] ?? Load(252, 78188, 2);

public static string Text253() => CachedStrings[253] ?? Load(253, 78190, 20);

public static string Text254() => CachedStrings[254] ?? Load(254, 78210, 5);

/// <summary>
/// Covers 367 bytes, 78215 to 78581.
/// </summary>
public static string Text255() => CachedStrings[255] ?? Load(255, 78215, 367);

public static string Text256() => CachedStrings[256] ?? Load(256, 78582, 8);

public static string Text257() => CachedStrings[257] ?? Load(257, 78590, 4);

/// <summary>
/// The second-largest slice: 690 bytes, 78594 to 79283.
/// </summary>
public static string Text258() => CachedStrings[258] ?? Load(258, 78594, 690);

/// <summary>
/// Starts at 78594 + 690 = 79284.
/// </summary>
public static string Text259() => CachedStrings[259] ?? Load(259, 79284, 14);

public static string Text260() => CachedStrings[260] ?? Load(260, 79298, 41);

public static string Text261() => CachedStrings[261] ?? Load(261, 79339, 5);

/// <summary>
/// Twenty-four bytes from 79344. OnItemSelected uses it as the prefix of its output path.
/// </summary>
public static string Text262() => CachedStrings[262] ?? Load(262, 79344, 24);

/// <summary>
/// Twenty-two bytes from 79368. SRMFormatSelect looks up its ComboBox by this text, so it must
/// decode to the Name used in that window's markup.
/// </summary>
public static string Text263() => CachedStrings[263] ?? Load(263, 79368, 22);

/// <summary>
/// Twenty-four bytes from 79390. SRMFormatSelect uses it as the name of its Button.
/// </summary>
public static string Text264() => CachedStrings[264] ?? Load(264, 79390, 24);

public static string Text265() => CachedStrings[265] ?? Load(265, 79414, 4);

public static string Text266() => CachedStrings[266] ?? Load(266, 79418, 23);

public static string Text267() => CachedStrings[267] ?? Load(267, 79441, 3);

public static string Text268() => CachedStrings[268] ?? Load(268, 79444, 15);

public static string Text269() => CachedStrings[269] ?? Load(269, 79459, 5);

public static string Text270() => CachedStrings[270] ?? Load(270, 79464, 34);

public static string Text271() => CachedStrings[271] ?? Load(271, 79498, 3);

public static string Text272() => CachedStrings[272] ?? Load(272, 79501, 3);

public static string Text273() => CachedStrings[273] ?? Load(273, 79504, 3);

public static string Text274() => CachedStrings[274] ?? Load(274, 79507, 41);

public static string Text275() => CachedStrings[275] ?? Load(275, 79548, 21);

public static string Text276() => CachedStrings[276] ?? Load(276, 79569, 5);

public static string Text277() => CachedStrings[277] ?? Load(277, 79574, 4);

public static string Text278() => CachedStrings[278] ?? Load(278, 79578, 33);

public static string Text279() => CachedStrings[279] ?? Load(279, 79611, 23);

public static string Text280() => CachedStrings[280] ?? Load(280, 79634, 43);

public static string Text281() => CachedStrings[281] ?? Load(281, 79677, 26);

public static string Text282() => CachedStrings[282] ?? Load(282, 79703, 19);

/// <summary>
/// Sixteen bytes, 79722 to 79737.
/// </summary>
public static string Text283() => CachedStrings[283] ?? Load(283, 79722, 16);

public static string Text284() => CachedStrings[284] ?? Load(284, 79738, 11);

public static string Text285() => CachedStrings[285] ?? Load(285, 79749, 28);

public static string Text286() => CachedStrings[286] ?? Load(286, 79777, 28);

public static string Text287() => CachedStrings[287] ?? Load(287, 79805, 21);

public static string Text288() => CachedStrings[288] ?? Load(288, 79826, 1);

public static string Text289() => CachedStrings[289] ?? Load(289, 79827, 32);

public static string Text290() => CachedStrings[290] ?? Load(290, 79859, 32);

public static string Text291() => CachedStrings[291] ?? Load(291, 79891, 23);

public static string Text292() => CachedStrings[292] ?? Load(292, 79914, 20);

public static string Text293() => CachedStrings[293] ?? Load(293, 79934, 23);

public static string Text294() => CachedStrings[294] ?? Load(294, 79957, 20);

public static string Text295() => CachedStrings[295] ?? Load(295, 79977, 17);

public static string Text296() => CachedStrings[296] ?? Load(296, 79994, 3);

public static string Text297() => CachedStrings[297] ?? Load(297, 79997, 14);

public static string Text298() => CachedStrings[298] ?? Load(298, 80011, 19);

public static string Text299() => CachedStrings[299] ?? Load(299, 80030, 51);

public static string Text300() => CachedStrings[300] ?? Load(300, 80081, 6);

public static string Text301() => CachedStrings[301] ?? Load(301, 80087, 19);

public static string Text302() => CachedStrings[302] ?? Load(302, 80106, 4);

public static string Text303() => CachedStrings[303] ?? Load(303, 80110, 4);

/// <summary>
/// The last slice, bytes 80114 to 80137. Its end, 80114 + 24 = 80138, is the minimum length
/// Utf8Data must have.
/// </summary>
public static string Text304() => CachedStrings[304] ?? Load(304, 80114, 24);
    }
}
