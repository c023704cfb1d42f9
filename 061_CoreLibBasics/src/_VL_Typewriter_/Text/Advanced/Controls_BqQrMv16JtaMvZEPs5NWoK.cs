/*
 * Turns one keyboard notification per call into an ordered spread of ControlData_R text-editing
 * commands for erase, insert, cursor moves, selection, clipboard and word-wise moves. Update gets
 * the key name (for key-down, or key-down and key-up) or the typed character (for key-press) and
 * checks them against the static key-name strings and the Shift and Ctrl modifiers. For each
 * triggered group it fills a shared static ControlData_R template through a Set* call and appends
 * the result in a fixed order. The key-down name and the Back/Delete held flags are written back
 * through __With__, which copies or mutates depending on the context. Create and CreateDefault
 * start from "", false, false.
 */
using System;
using VL.Core;

namespace _VL_Typewriter_.Text.Advanced
{
	[Serializable]
		[VL.Core.ElementAttribute(TracingId = 20919U, PersistentId = "BqQrMv16JtaMvZEPs5NWoK")]
	public class Controls_BqQrMv16JtaMvZEPs5NWoK : VL.Core.VLObject
	{
		/// <summary>
		/// Gets the key name of the latest key-down notification, or "" after any other
		/// notification, through the last __With__ call of Update.
		/// </summary>
		[VL.Core.ElementAttribute(TracingId = 21651U, PersistentId = "TsH9R4bYO7PQMOHTvaP8Ey")]
		public System.String __slot_TsH9R4bYO7PQMOHTvaP8Ey;
		
		/// <summary>
		/// Set on a Back key-down and cleared on a Back key-up; Update keeps emitting erase
		/// commands while it stays true, including for key-press notifications in between.
		/// </summary>
		[VL.Core.ElementAttribute(TracingId = 20935U, PersistentId = "NYkPhx9dXq1OF1enkrppIS")]
		public System.Boolean BackPressed;
		
		/// <summary>
		/// Same held-state rule as BackPressed, for the Delete key.
		/// </summary>
		[VL.Core.ElementAttribute(TracingId = 20941U, PersistentId = "N4AeHlrIcVzNsl2buGh8F7")]
		public System.Boolean DeletePressed;
		
		/// <summary>
		/// Key names compared by string equality against KeyboardNodes.ToKeyName output; several
		/// names appear more than once, each copy used by a different comparison in Update.
		/// </summary>
		[VL.Core.ElementAttribute(TracingId = 21399U, PersistentId = "A0U1TnERPcqL484IEHzDTx")]
			public static System.String __slot_A0U1TnERPcqL484IEHzDTx = "Down";
		[VL.Core.ElementAttribute(TracingId = 21687U, PersistentId = "B898R29esRbQMbcVeFJdTF")]
			public static System.String __slot_B898R29esRbQMbcVeFJdTF = "End";
		[VL.Core.ElementAttribute(TracingId = 21218U, PersistentId = "BfeI4CpgNPeQNeCW4cPR2o")]
			public static System.String __slot_BfeI4CpgNPeQNeCW4cPR2o = "Left";
		[VL.Core.ElementAttribute(TracingId = 21425U, PersistentId = "D18k8VMqR2ZQPicleT1RQr")]
			public static System.String __slot_D18k8VMqR2ZQPicleT1RQr = "X";
		[VL.Core.ElementAttribute(TracingId = 21710U, PersistentId = "DfLLk1YbptuQUtsB99qT3z")]
			public static System.String __slot_DfLLk1YbptuQUtsB99qT3z = "PageUp";
		[VL.Core.ElementAttribute(TracingId = 20926U, PersistentId = "HAbwgc2qxYhLL1f3dwBWqn")]
			public static System.String __slot_HAbwgc2qxYhLL1f3dwBWqn = "Back";
		[VL.Core.ElementAttribute(TracingId = 21257U, PersistentId = "HMfkM5gLKv2QM2Q4UIhth1")]
			public static System.String __slot_HMfkM5gLKv2QM2Q4UIhth1 = "A";
		[VL.Core.ElementAttribute(TracingId = 21339U, PersistentId = "IANGgJXtWY6OeARYUYUxyS")]
			public static System.String __slot_IANGgJXtWY6OeARYUYUxyS = "V";
		[VL.Core.ElementAttribute(TracingId = 21086U, PersistentId = "IM9PTvZAH2tO3ifdexONSe")]
			public static System.String __slot_IM9PTvZAH2tO3ifdexONSe = "Left";
		[VL.Core.ElementAttribute(TracingId = 21681U, PersistentId = "J1U940oU6a7OJbIbn7hjfq")]
			public static System.String __slot_J1U940oU6a7OJbIbn7hjfq = "Home";
		[VL.Core.ElementAttribute(TracingId = 21040U, PersistentId = "JNWqlUYHPYtQA7yqNR7hk2")]
			public static System.String __slot_JNWqlUYHPYtQA7yqNR7hk2 = "Tab";
		[VL.Core.ElementAttribute(TracingId = 21661U, PersistentId = "KNPiw4EZkJYL8NfBvJ901p")]
			public static System.String __slot_KNPiw4EZkJYL8NfBvJ901p = "Home";
		[VL.Core.ElementAttribute(TracingId = 21696U, PersistentId = "KoTCgnsIHSwNjDFNtA6LXA")]
			public static System.String __slot_KoTCgnsIHSwNjDFNtA6LXA = "PageUp";
		[VL.Core.ElementAttribute(TracingId = 21121U, PersistentId = "LWWKVaJLf4KOnS2LOatfAL")]
			public static System.String __slot_LWWKVaJLf4KOnS2LOatfAL = "Down";
		[VL.Core.ElementAttribute(TracingId = 21355U, PersistentId = "M2VJz1QAguKL8rZAqiZZoS")]
			public static System.String __slot_M2VJz1QAguKL8rZAqiZZoS = "Left";
		[VL.Core.ElementAttribute(TracingId = 21216U, PersistentId = "MKiyZL8hNGFMNcHUDt6OQs")]
			public static System.String __slot_MKiyZL8hNGFMNcHUDt6OQs = "Escape";
		[VL.Core.ElementAttribute(TracingId = 21357U, PersistentId = "N80766Tu55aOVhBuwvDicT")]
			public static System.String __slot_N80766Tu55aOVhBuwvDicT = "Right";
		[VL.Core.ElementAttribute(TracingId = 21703U, PersistentId = "NdNR1iaFEFQNGj9Uihlgx8")]
			public static System.String __slot_NdNR1iaFEFQNGj9Uihlgx8 = "Next";
		[VL.Core.ElementAttribute(TracingId = 21056U, PersistentId = "NlEcTPHhC92Nm2t6TcxFif")]
			public static System.String __slot_NlEcTPHhC92Nm2t6TcxFif = "Return";
		[VL.Core.ElementAttribute(TracingId = 20930U, PersistentId = "NsLh7RwNyHQMHqHc2u3Dad")]
			public static System.String __slot_NsLh7RwNyHQMHqHc2u3Dad = "Delete";
		[VL.Core.ElementAttribute(TracingId = 21716U, PersistentId = "O2NMS7Kh14lN4q6P8pWDIK")]
			public static System.String __slot_O2NMS7Kh14lN4q6P8pWDIK = "Next";
		[VL.Core.ElementAttribute(TracingId = 21389U, PersistentId = "OMXjoaGKXfeMdBh2qJGGDv")]
			public static System.String __slot_OMXjoaGKXfeMdBh2qJGGDv = "Up";
		[VL.Core.ElementAttribute(TracingId = 21113U, PersistentId = "SbpwgK21iqbOyeHWgenI0o")]
			public static System.String __slot_SbpwgK21iqbOyeHWgenI0o = "Up";
		[VL.Core.ElementAttribute(TracingId = 21101U, PersistentId = "SgpTH541R18MS98Q2hSrl2")]
			public static System.String __slot_SgpTH541R18MS98Q2hSrl2 = "Right";
		[VL.Core.ElementAttribute(TracingId = 21669U, PersistentId = "TJIr0a7MnpqMu1qgkVt7Yk")]
			public static System.String __slot_TJIr0a7MnpqMu1qgkVt7Yk = "End";
		[VL.Core.ElementAttribute(TracingId = 21219U, PersistentId = "V5IGweUCSvwPNzsZGQaGIl")]
			public static System.String __slot_V5IGweUCSvwPNzsZGQaGIl = "Right";
		[VL.Core.ElementAttribute(TracingId = 21306U, PersistentId = "Vy1BcPG5iWuOvYlhGoNObL")]
			public static System.String __slot_Vy1BcPG5iWuOvYlhGoNObL = "C";
		public Controls_BqQrMv16JtaMvZEPs5NWoK(VL.Core.NodeContext context, System.UInt32 identity, System.String __slot_TsH9R4bYO7PQMOHTvaP8Ey, System.Boolean BackPressed, System.Boolean DeletePressed) : base(context, identity)
		{
			this.__slot_TsH9R4bYO7PQMOHTvaP8Ey = __slot_TsH9R4bYO7PQMOHTvaP8Ey;
			this.BackPressed = BackPressed;
			this.DeletePressed = DeletePressed;
		}
		
		/// <summary>
		/// Callers must keep the returned instance. In an immutable context a new object is made
		/// only when a value differs (strings compared by value), otherwise this is returned
		/// unchanged.
		/// </summary>
		public Controls_BqQrMv16JtaMvZEPs5NWoK __With__(System.String __slot_TsH9R4bYO7PQMOHTvaP8Ey, System.Boolean BackPressed, System.Boolean DeletePressed)
		{
			if (Context.IsImmutable)
			{
				return ((((__slot_TsH9R4bYO7PQMOHTvaP8Ey != this.__slot_TsH9R4bYO7PQMOHTvaP8Ey) || (BackPressed != this.BackPressed)) || (DeletePressed != this.DeletePressed)) ? (new Controls_BqQrMv16JtaMvZEPs5NWoK(Context, Identity, __slot_TsH9R4bYO7PQMOHTvaP8Ey, BackPressed, DeletePressed)) : this);
			}
			else
			{
				this.__slot_TsH9R4bYO7PQMOHTvaP8Ey = __slot_TsH9R4bYO7PQMOHTvaP8Ey;
				this.BackPressed = BackPressed;
				this.DeletePressed = DeletePressed;
				return this;
			}
		}
		
		[VL.Core.CompilerServices.CreateNew]
		public static Controls_BqQrMv16JtaMvZEPs5NWoK Create(VL.Core.NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly exhausted
			// instead of overflowing it.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			return new Controls_BqQrMv16JtaMvZEPs5NWoK(Node_Context, VL.Core.VLObject.NewIdentity(), "", false, false);
		}
		
		public Controls_BqQrMv16JtaMvZEPs5NWoK Update(VL.Lib.IO.Notifications.KeyNotification Key_Notification_In, out VL.Lib.Collections.Spread<ControlData_R> Output_Out)
		{
			var v191 = __slot_SgpTH541R18MS98Q2hSrl2;
			// Key-down, key-up and key-press are checked separately. v194 is true for either of
			// the first two and feeds the Back/Delete release handling.
			var v192 = Key_Notification_In.IsKeyDown;
			var v193 = Key_Notification_In.IsKeyUp;
			var v194 = v192 | v193;
			var v195 = Key_Notification_In.ShiftKey;
			System.String v196;
			// Only key-down yields a name here, so key-up and key-press notifications leave v196
			// as "" and trigger none of the name-based commands below.
			if (v192)
			{
				VL.Lib.IO.Notifications.KeyCodeNotification v201 = default(VL.Lib.IO.Notifications.KeyCodeNotification);
				VL.Lib.IO.Notifications.KeyCodeNotification v202;
				System.Boolean v203;
				VL.Lib.Primitive.Object.ObjectHelpers.CastAs<VL.Lib.IO.Notifications.KeyCodeNotification>(Key_Notification_In, v201, out v202, out v203);
				var v204 = v202.KeyCode;
				var v205 = VL.Lib.IO.KeyboardNodes.ToKeyName(v204);
				v196 = v205;
			}
			else
			{
				v196 = "";
			}
			var v197 = __slot_BfeI4CpgNPeQNeCW4cPR2o;
			var v198 = v196 == v197;
			var v199 = __slot_V5IGweUCSvwPNzsZGQaGIl;
			var v200 = v196 == v199;
			// Builds v224: the key is one of Left, Right, Up, Down, Home, End, PageUp or Next,
			// whatever the modifiers.
			var v206 = v198 | v200;
			var v207 = __slot_OMXjoaGKXfeMdBh2qJGGDv;
			var v208 = v196 == v207;
			var v209 = v206 | v208;
			var v210 = __slot_A0U1TnERPcqL484IEHzDTx;
			var v211 = v196 == v210;
			var v212 = v209 | v211;
			var v213 = __slot_J1U940oU6a7OJbIbn7hjfq;
			var v214 = v196 == v213;
			var v215 = v212 | v214;
			var v216 = __slot_B898R29esRbQMbcVeFJdTF;
			var v217 = v196 == v216;
			var v218 = v215 | v217;
			var v219 = __slot_KoTCgnsIHSwNjDFNtA6LXA;
			var v220 = v196 == v219;
			var v221 = v218 | v220;
			var v222 = __slot_NdNR1iaFEFQNGj9Uihlgx8;
			var v223 = v196 == v222;
			var v224 = v221 | v223;
			// Shift plus a navigation key sets v225, which later becomes the third argument of
			// SetSelection.
			var v225 = v195 && v224;
			var v226 = false;
			var v227 = v226 | v225;
			var v228 = __slot_HMfkM5gLKv2QM2Q4UIhth1;
			var v229 = v196 == v228;
			var v230 = Key_Notification_In.CtrlKey;
			// Ctrl+A is ORed into v232 so it too appends the selection command.
			var v231 = v229 && v230;
			var v232 = v227 | v231;
			// Switch picks its third argument when the condition is true, so v233 is the key name
			// only when Ctrl is up. With Ctrl+Left, v233 is "" and the plain cursor move stays
			// off, leaving it to the word-move path.
			var v233 = VL.Lib.Control.SwitchNodes.Switch<System.String>(!(v230), "", v196);
			var v234 = __slot_IM9PTvZAH2tO3ifdexONSe;
			var v235 = v233 == v234;
			var v236 = __slot_D18k8VMqR2ZQPicleT1RQr;
			var v237 = v196 == v236;
			var v238 = Key_Notification_In.CtrlKey;
			var v239 = v237 && v238;
			var v240 = __slot_N80766Tu55aOVhBuwvDicT;
			var v241 = __slot_TJIr0a7MnpqMu1qgkVt7Yk;
			var v242 = v233 == v241;
			var v243 = __slot_LWWKVaJLf4KOnS2LOatfAL;
			var v244 = v233 == v243;
			var v245 = v233 == v191;
			var v246 = __slot_O2NMS7Kh14lN4q6P8pWDIK;
			var v247 = v233 == v246;
			var v248 = __slot_IANGgJXtWY6OeARYUYUxyS;
			var v249 = __slot_MKiyZL8hNGFMNcHUDt6OQs;
			var v250 = v196 == v249;
			var v251 = !(v195);
			var v252 = v224 && v251;
			// v253 is Escape, or a navigation key without Shift. Example: Ctrl+Left with no Shift
			// gives v252 true, so a selection command with its second flag set is appended before
			// the word move.
			var v253 = v250 || v252;
			var v254 = v235 || v245;
			var v255 = __slot_SbpwgK21iqbOyeHWgenI0o;
			var v256 = v233 == v255;
			var v257 = v254 || v256;
			var v258 = v257 || v244;
			var v259 = __slot_KNPiw4EZkJYL8NfBvJ901p;
			var v260 = v233 == v259;
			var v261 = v258 || v260;
			var v262 = v261 || v242;
			var v263 = __slot_DfLLk1YbptuQUtsB99qT3z;
			var v264 = v233 == v263;
			var v265 = v262 || v264;
			var v266 = Key_Notification_In.IsKeyPress;
			var v267 = v196 == v240;
			var v268 = __slot_Vy1BcPG5iWuOvYlhGoNObL;
			var v269 = v196 == v268;
			var v270 = v269 && v238;
			var v271 = v270 || v239;
			System.String v272;
			// Unlike v196, this name also comes from key-up, so releasing Back or Delete can be
			// seen and can clear the held flags.
			if (v194)
			{
				VL.Lib.IO.Notifications.KeyCodeNotification v278 = default(VL.Lib.IO.Notifications.KeyCodeNotification);
				VL.Lib.IO.Notifications.KeyCodeNotification v279;
				System.Boolean v280;
				VL.Lib.Primitive.Object.ObjectHelpers.CastAs<VL.Lib.IO.Notifications.KeyCodeNotification>(Key_Notification_In, v278, out v279, out v280);
				var v281 = v279.KeyCode;
				var v282 = VL.Lib.IO.KeyboardNodes.ToKeyName(v281);
				v272 = v282;
			}
			else
			{
				v272 = "";
			}
			var v273 = __slot_NsLh7RwNyHQMHqHc2u3Dad;
			var v274 = v272 == v273;
			var v275 = v192 && v274;
			System.Char v360;
			// The character exists only for key-press; otherwise it is '\0', which char.IsControl
			// reports as a control character, so no text is inserted.
			if (v266)
			{
				VL.Lib.IO.Notifications.KeyPressNotification v365 = default(VL.Lib.IO.Notifications.KeyPressNotification);
				VL.Lib.IO.Notifications.KeyPressNotification v366;
				System.Boolean v367;
				VL.Lib.Primitive.Object.ObjectHelpers.CastAs<VL.Lib.IO.Notifications.KeyPressNotification>(Key_Notification_In, v365, out v366, out v367);
				var v368 = v366.KeyChar;
				v360 = v368;
			}
			else
			{
				v360 = '\0';
			}
			var v276 = char.IsControl(v360);
			var v277 = !(v276);
			var v283 = __slot_HAbwgc2qxYhLL1f3dwBWqn;
			var v284 = v272 == v283;
			var v285 = v194 && v284;
			var v286 = BackPressed;
			var v287 = v192 && v284;
			// New BackPressed: on Back down or up it takes "is down", otherwise it keeps the
			// stored value. Example: Back down gives true, a following key-press keeps true, and
			// Back up gives false.
			var v288 = VL.Lib.Control.SwitchNodes.Switch<System.Boolean>(v285, v286, v287);
			var v289 = v194 && v274;
			var v290 = DeletePressed;
			var v291 = VL.Lib.Control.SwitchNodes.Switch<System.Boolean>(v289, v290, v275);
			var v292 = __Input30;
			var v293 = false;
			// The erase command uses the two held flags. The first stage builds on __Input31, or
			// on a freshly made default spread when neither flag is set.
			var v294 = v292.SetErase(v288, v291, v293);
			var v295 = v288 || v291;
			VL.Lib.Collections.Spread<ControlData_R> v296;
			if (v295)
			{
				var v299 = __Input31;
				var v300 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v299, v294);
				v296 = v300;
			}
			else
			{
				v296 = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<ControlData_R>();
			}
			var v297 = __slot_JNWqlUYHPYtQA7yqNR7hk2;
			var v298 = v196 == v297;
			// Tab and Return count only on key-down, because v196 is "" for other notifications.
			var v301 = v192 && v298;
			var v302 = __slot_NlEcTPHhC92Nm2t6TcxFif;
			var v303 = v196 == v302;
			var v304 = v192 && v303;
			var v305 = System.Char.ToString(v360);
			var v306 = "";
			// Text to insert is the typed character unless it is a control character. Example:
			// typing 'a' gives "a", and Enter's key-press char is a control character, so it gives
			// "".
			var v307 = VL.Lib.Control.SwitchNodes.Switch<System.String>(v277, v306, v305);
			var v308 = __Input32;
			var v309 = v308.SetInsert(v301, v304, v307);
			var v310 = v301 || v304;
			var v311 = "";
			var v312 = v307 != v311;
			// The insert command is appended for Tab, Return, or any non-empty typed text.
			var v313 = v310 || v312;
			VL.Lib.Collections.Spread<ControlData_R> v314;
			if (v313)
			{
				var v317 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v296, v309);
				v314 = v317;
			}
			else
			{
				v314 = v296;
			}
			var v315 = __Input33;
			// Arguments run left, right, up, down, home, end, page-up, next, all taken from the
			// Ctrl-free name v233.
			var v316 = v315.SetMoveCursor(v235, v245, v256, v244, v260, v242, v264, v247);
			var v318 = v265 || v247;
			VL.Lib.Collections.Spread<ControlData_R> v319;
			if (v318)
			{
				var v322 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v314, v316);
				v319 = v322;
			}
			else
			{
				v319 = v314;
			}
			var v320 = __Input34;
			// Selection flags: Ctrl+A, then Escape or unshifted navigation, then shifted
			// navigation.
			var v321 = v320.SetSelection(v231, v253, v225);
			var v323 = v232 || v253;
			VL.Lib.Collections.Spread<ControlData_R> v324;
			if (v323)
			{
				var v327 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v319, v321);
				v324 = v327;
			}
			else
			{
				v324 = v319;
			}
			var v325 = __Input35;
			var v326 = false;
			// Ctrl+C and Ctrl+X both set the first clipboard flag. This command is appended before
			// the erase below, so with Ctrl+X it comes ahead of the removal.
			var v328 = v325.SetClipboard(v271, v326);
			VL.Lib.Collections.Spread<ControlData_R> v329;
			if (v271)
			{
				var v332 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v324, v328);
				v329 = v332;
			}
			else
			{
				v329 = v324;
			}
			var v330 = v196 == v248;
			// Ctrl+V, using the same Ctrl reading as the C and X checks.
			var v331 = v330 && v238;
			var v333 = v331 || v239;
			var v334 = __Input36;
			var v335 = false;
			var v336 = false;
			// Only the third erase flag is used, raised by Ctrl+V or Ctrl+X. For Ctrl+V this erase
			// comes before the clipboard command appended next.
			var v337 = v334.SetErase(v335, v336, v333);
			VL.Lib.Collections.Spread<ControlData_R> v338;
			if (v333)
			{
				var v341 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v329, v337);
				v338 = v341;
			}
			else
			{
				v338 = v329;
			}
			var v339 = __Input37;
			var v340 = false;
			var v342 = v339.SetClipboard(v340, v331);
			VL.Lib.Collections.Spread<ControlData_R> v343;
			if (v331)
			{
				var v346 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v338, v342);
				v343 = v346;
			}
			else
			{
				v343 = v338;
			}
			var v344 = __slot_M2VJz1QAguKL8rZAqiZZoS;
			var v345 = v196 == v344;
			// Ctrl+Left and Ctrl+Right come from the unfiltered name v196, because v233 is blanked
			// while Ctrl is held.
			var v347 = v345 && v238;
			var v348 = v267 && v238;
			var v349 = __Input38;
			var v350 = v349.SetMoveCursorByWord(v347, v348);
			var v351 = v347 || v348;
			VL.Lib.Collections.Spread<ControlData_R> v352;
			if (v351)
			{
				var v355 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v343, v350);
				v352 = v355;
			}
			else
			{
				v352 = v343;
			}
			// Shift with a word move appends a selection command after the move. Example:
			// Ctrl+Shift+Right appends the word move, then SetSelection(false, false, true).
			var v353 = v195 && v351;
			var v354 = __Input39;
			var v356 = false;
			var v357 = false;
			var v358 = v354.SetSelection(v356, v357, v353);
			VL.Lib.Collections.Spread<ControlData_R> v359;
			if (v353)
			{
				var v362 = VL.Lib.Collections.SpreadNodes.Add<ControlData_R>(v352, v358);
				v359 = v362;
			}
			else
			{
				v359 = v352;
			}
			Output_Out = v359;
			// Stores the key-down name and the new held flags. Whether this yields a new instance
			// or this one depends on the context.
			return __With__(v196, v288, v291);
		}
		
		[VL.Core.CompilerServices.CreateDefault]
		public static Controls_BqQrMv16JtaMvZEPs5NWoK CreateDefault()
		{
			// Uses the default node context; the state matches Create.
			return new Controls_BqQrMv16JtaMvZEPs5NWoK(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), "", false, false);
		}
		
		/// <summary>
		/// Runs the node with a default notification, which is null, so Update is skipped. This
		/// yields no commands, and the stored key name becomes "".
		/// </summary>
		public static Controls_BqQrMv16JtaMvZEPs5NWoK __RunControls(Controls_BqQrMv16JtaMvZEPs5NWoK Input_In)
		{
			VL.Lib.IO.Notifications.KeyNotification v361 = default(VL.Lib.IO.Notifications.KeyNotification);
			VL.Lib.Collections.Spread<ControlData_R> v364 = default(VL.Lib.Collections.Spread<ControlData_R>);
			// The Back and Delete flags carry over unchanged, and the out spread stays at its
			// default and is not returned.
			var v362 = v361 != null ? Input_In.Update(v361, out v364) : Input_In.__With__("", Input_In.BackPressed, Input_In.DeletePressed);
			return v362;
		}
		
		/// <summary>
		/// Static templates shared by every instance. Each one feeds exactly one Set* call in
		/// Update, and __Input31 is the starting spread for the first command.
		/// </summary>
		private static ControlData_R __Input30 = ControlData_R.CreateDefault();
		
		private static VL.Lib.Collections.Spread<ControlData_R> __Input31 = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<ControlData_R>();
		
		private static ControlData_R __Input32 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input33 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input34 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input35 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input36 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input37 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input38 = ControlData_R.CreateDefault();
		
		private static ControlData_R __Input39 = ControlData_R.CreateDefault();
	}
}
