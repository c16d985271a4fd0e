/*
 * Lets C# code create, configure and subclass a Java dot-indicator view, which derives from
 * FrameLayout, by routing every member through JNI. Each type keeps its own JniPeerMembers table,
 * which resolves "name.signature" keys to Java field and method IDs. Concrete members call the
 * Java implementation nonvirtually. The abstract members (AddDot, RemoveDot, RefreshDotColor,
 * BuildOnPageChangedListener, GetType) run the other way: Java calls a static n_ callback, which
 * finds the managed peer and invokes the C# override. The nested Type mirrors a Java enum and
 * Companion exposes only peer plumbing. IPager and IPagerInvoker let a Java pager object be used
 * as a C# interface, and let C# implementations be called from Java.
 */
using System;
using Android.Runtime;
using Java.Interop;
using String = Java.Lang.String;


namespace Com.Solnerex.Viewpagerdotsindicator {
	/// <java-name>
	/// com/solnerex/viewpagerdotsindicator/BaseDotsIndicator
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator", DoNotGenerateAcw=true)]
	public abstract class BaseDotsIndicator : global::Android.Widget.FrameLayout {
		/// <java-name>
		/// DEFAULT_POINT_COLOR
		/// </java-name>
		[global::Android.Runtime.Register ("DEFAULT_POINT_COLOR")]
		public const int DefaultPointColor = -16711681;

		/// <java-name>
		/// dots
		/// </java-name>
		[global::Android.Runtime.Register ("dots")]
		protected global::System.Collections.IList Dots {
			// Each read fetches the object stored in the Java instance field "dots" and wraps it
			// in a new JavaList, whose operations act on that Java ArrayList, so edits made
			// through the returned list reach the Java side.
			get {
				// The key joins the Java field name and its JNI type descriptor with a dot, and
				// the instance-field accessor of _members resolves it to a field ID on this class.
				const string __id = "dots.Ljava/util/ArrayList;";

				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// TransferLocalRef hands the local reference returned by GetObjectValue to the
				// JavaList, which becomes responsible for releasing it, so __v must not be used
				// after this line.
				return global::Android.Runtime.JavaList.FromJniHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Writing converts the managed list into a local JNI reference to a Java list and
			// stores that reference in the "dots" field.
			set {
				const string __id = "dots.Ljava/util/ArrayList;";

				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					// Once the field holds the object, the temporary local reference is no longer
					// needed, so it is deleted in finally whether or not SetValue threw; this
					// keeps the local reference table from filling when the setter runs many times
					// in one native frame.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Lookup table for this Java class, paired with this managed type; every field access,
		/// constructor and nonvirtual call below resolves its key through it, and each nested type
		/// declares its own _members that shadows this one inside its body.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator", typeof (BaseDotsIndicator));

		/// <summary>
		/// Handle of the Java class object, declared with new so code in this class uses its own
		/// class rather than the inherited FrameLayout member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}


		/// <summary>
		/// Returning this class's table makes the inherited Java.Lang.Object plumbing resolve
		/// members against this Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the inherited wrappers which Java class and managed
		/// type this peer covers, so they can tell when a call comes from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// ManagedPeerType is typeof(BaseDotsIndicator) even for a subclass instance, and that
		/// difference is what marks a call as coming from a subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}


		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists; transfer says whether
		/// this wrapper takes over the given reference or only borrows it (DoNotTransfer).
		/// </summary>
		protected BaseDotsIndicator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}



		/// <summary>
		/// Two-phase creation from a Context; the base constructor receives IntPtr.Zero so that no
		/// Java object is made there, and this body decides whether one still has to be made.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe BaseDotsIndicator (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already bound to this peer, for example when
			// Java code created the instance and the runtime runs this constructor for it;
			// returning here avoids making a second Java object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The argument block lives on the stack only for the two calls below, and its
				// length must match the parameter count in the signature string.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context is sent as a null Java reference instead of failing here; whether
				// the Java constructor accepts it is decided in Java.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// base.GetType() is needed because this class declares its own abstract GetType
				// that returns the Type enum; going through base reaches System.Object.GetType, so
				// a managed subclass passes its own runtime type and the Java object created
				// matches that subclass rather than the abstract base.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", base.GetType (), __args);
				// The handle is bound before FinishCreateInstance runs the Java constructor, so
				// any overridden method that the constructor calls back into already finds this
				// managed peer.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Same two-phase creation as the Context form, adding an attribute set; either argument
		/// may be null and is then sent as a null reference.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe BaseDotsIndicator (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", base.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Three-argument form: defStyleAttr travels as a plain int and is not checked on this
		/// side, so any value, 0 included, reaches the Java constructor unchanged.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe BaseDotsIndicator (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				__args [2] = new JniArgumentValue (defStyleAttr);
				// The signature string here must list the same three parameter types, in the same
				// order, as the __args entries filled above, or the constructor lookup finds a
				// different overload or none.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", base.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached wrapper delegate for the addDot callback; it is static, so it is built once and
		/// shared by every instance and subclass.
		/// </summary>
		static Delegate cb_addDot_I;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on AddDot; the runtime asks for it when it registers
		/// native methods for a managed subclass, and the null check builds the delegate only on
		/// first request.
		/// </summary>
		static Delegate GetAddDot_IHandler ()
		{
			if (cb_addDot_I == null)
				cb_addDot_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_AddDot_I);
			return cb_addDot_I;
		}

		/// <summary>
		/// Entry point Java reaches when addDot runs on an object whose class is implemented in C#;
		/// native__this is the Java receiver and p0 is passed on untouched.
		/// </summary>
		static void n_AddDot_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			// DoNotTransfer because the reference belongs to the calling Java frame; GetObject
			// yields the managed peer, and the call then dispatches to the subclass's AddDot
			// override.
			global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AddDot (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract: each subclass decides how a dot is added for the int index Java passes in.
		/// </summary>
		[global::Android.Runtime.Register ("addDot", "(I)V", "GetAddDot_IHandler")]
		public abstract void AddDot (int p0);


		/// <java-name>
		/// addDots
		/// </java-name>
		[global::Android.Runtime.Register ("addDots", "(I)V", "")]
		protected unsafe void AddDots (int count)
		{
			// Calls the Java addDots body nonvirtually, so this class's Java code runs even on a
			// Java subclass that overrides addDots; any addDot calls it makes still reach C#
			// overrides through the callback above.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (count);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("addDots.(I)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached wrapper delegate for buildOnPageChangedListener, created lazily by the handler
		/// below.
		/// </summary>
		static Delegate cb_buildOnPageChangedListener;
#pragma warning disable 0169
		static Delegate GetBuildOnPageChangedListenerHandler ()
		{
			if (cb_buildOnPageChangedListener == null)
				cb_buildOnPageChangedListener = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_BuildOnPageChangedListener);
			return cb_buildOnPageChangedListener;
		}

		/// <summary>
		/// Java calls this to get a listener from the C# override.
		/// </summary>
		static IntPtr n_BuildOnPageChangedListener (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back to Java as a new local reference, which belongs to the
			// Java caller once this native method returns, so nothing here deletes it.
			return JNIEnv.ToLocalJniHandle (__this.BuildOnPageChangedListener ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract factory: each subclass supplies the OnPageChangeListenerHelper that Java code
		/// obtains through the callback above.
		/// </summary>
		[global::Android.Runtime.Register ("buildOnPageChangedListener", "()Lcom/solnerex/viewpagerdotsindicator/OnPageChangeListenerHelper;", "GetBuildOnPageChangedListenerHandler")]
		public abstract global::Com.Solnerex.Viewpagerdotsindicator.OnPageChangeListenerHelper BuildOnPageChangedListener ();


		/// <java-name>
		/// dpToPx
		/// </java-name>
		[global::Android.Runtime.Register ("dpToPx", "(I)I", "")]
		protected unsafe int DpToPx (int dp)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (dp);
				// The conversion runs in the Java method, so any rounding of the int result is
				// decided there, not here.
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method ("dpToPx.(I)I", this, __args);
				return __rm;
			} finally {
			}
		}


		/// <java-name>
		/// dpToPxF
		/// </java-name>
		[global::Android.Runtime.Register ("dpToPxF", "(F)F", "")]
		protected unsafe float DpToPxF (float dp)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (dp);
				// The float form returns the Java result as a float, so fractional pixel values
				// are kept.
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod ("dpToPxF.(F)F", this, __args);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Each get or set is a separate nonvirtual Java call, so reading the flag in a loop costs
		/// one JNI round trip per read.
		/// </summary>
		public unsafe bool DotsClickable {
			[global::Android.Runtime.Register ("getDotsClickable", "()Z", "GetGetDotsClickableHandler")]
			get {
				try {
					// Null is passed as the argument block because the Java getter takes no
					// parameters.
					var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("getDotsClickable.()Z", this, null);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDotsClickable", "(Z)V", "GetSetDotsClickable_ZHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setDotsClickable.(Z)V", this, __args);
				} finally {
				}
			}
		}


		/// <summary>
		/// Read and written through the Java getter and setter; nothing on this side checks the
		/// int, so every value is passed through unchanged.
		/// </summary>
		public unsafe int DotsColor {
			[global::Android.Runtime.Register ("getDotsColor", "()I", "GetGetDotsColorHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method ("getDotsColor.()I", this, null);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDotsColor", "(I)V", "GetSetDotsColor_IHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setDotsColor.(I)V", this, __args);
				} finally {
				}
			}
		}


		/// <summary>
		/// Protected so that only subclasses can adjust the corner radius; the float is forwarded
		/// as is.
		/// </summary>
		protected unsafe float DotsCornerRadius {
			[global::Android.Runtime.Register ("getDotsCornerRadius", "()F", "GetGetDotsCornerRadiusHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod ("getDotsCornerRadius.()F", this, null);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDotsCornerRadius", "(F)V", "GetSetDotsCornerRadius_FHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setDotsCornerRadius.(F)V", this, __args);
				} finally {
				}
			}
		}


		/// <summary>
		/// Protected float size property, read and written by nonvirtual Java calls like the other
		/// dot settings.
		/// </summary>
		protected unsafe float DotsSize {
			[global::Android.Runtime.Register ("getDotsSize", "()F", "GetGetDotsSizeHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod ("getDotsSize.()F", this, null);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDotsSize", "(F)V", "GetSetDotsSize_FHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setDotsSize.(F)V", this, __args);
				} finally {
				}
			}
		}


		/// <summary>
		/// Protected float spacing property; a set takes effect only as far as the Java setter
		/// applies it.
		/// </summary>
		protected unsafe float DotsSpacing {
			[global::Android.Runtime.Register ("getDotsSpacing", "()F", "GetGetDotsSpacingHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod ("getDotsSpacing.()F", this, null);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDotsSpacing", "(F)V", "GetSetDotsSpacing_FHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setDotsSpacing.(F)V", this, __args);
				} finally {
				}
			}
		}

		/// <java-name>
		/// getThemePrimaryColor
		/// </java-name>
		[global::Android.Runtime.Register ("getThemePrimaryColor", "(Landroid/content/Context;)I", "")]
		public unsafe int GetThemePrimaryColor (global::Android.Content.Context _this_getThemePrimaryColor_)
		{
			// This view is the receiver and the given Context is the only argument; a null Context
			// is sent as a null reference.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((_this_getThemePrimaryColor_ == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _this_getThemePrimaryColor_).Handle);
				// The int produced by the Java method is returned without change.
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method ("getThemePrimaryColor.(Landroid/content/Context;)I", this, __args);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Cached wrapper delegate for the getType callback.
		/// </summary>
		static Delegate cb_getType;
#pragma warning disable 0169
		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetType);
			return cb_getType;
		}

		/// <summary>
		/// Java calls this when getType runs on an object whose class is implemented in C#.
		/// </summary>
		static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Here __this.GetType() binds to the abstract member declared on BaseDotsIndicator,
			// not to System.Object.GetType, so the returned value is the Type enum peer, handed
			// back to Java as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.GetType ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Shares its name with Object.GetType, so calls through a BaseDotsIndicator reference
		/// return the enum; code that needs the runtime System.Type must use base.GetType() or a
		/// cast to object, as the constructors do.
		/// </summary>
		[global::Android.Runtime.Register ("getType", "()Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;", "GetGetTypeHandler")]
		public abstract global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type GetType ();

		/// <summary>
		/// Cached wrapper delegate for the refreshDotColor callback.
		/// </summary>
		static Delegate cb_refreshDotColor_I;
#pragma warning disable 0169
		static Delegate GetRefreshDotColor_IHandler ()
		{
			if (cb_refreshDotColor_I == null)
				cb_refreshDotColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_RefreshDotColor_I);
			return cb_refreshDotColor_I;
		}

		/// <summary>
		/// Java calls this to run the C# RefreshDotColor override on the managed peer of the
		/// receiver.
		/// </summary>
		static void n_RefreshDotColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RefreshDotColor (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract: subclasses recolor a dot for the int index Java supplies.
		/// </summary>
		[global::Android.Runtime.Register ("refreshDotColor", "(I)V", "GetRefreshDotColor_IHandler")]
		public abstract void RefreshDotColor (int p0);


		/// <java-name>
		/// refreshDots
		/// </java-name>
		[global::Android.Runtime.Register ("refreshDots", "()V", "")]
		protected unsafe void RefreshDots ()
		{
			try {
				// Nonvirtual call with no arguments, so null stands in for the argument block.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("refreshDots.()V", this, null);
			} finally {
			}
		}


		/// <java-name>
		/// refreshDotsColors
		/// </java-name>
		[global::Android.Runtime.Register ("refreshDotsColors", "()V", "")]
		protected unsafe void RefreshDotsColors ()
		{
			try {
				// Nonvirtual call into the Java refreshDotsColors body; it takes no arguments.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("refreshDotsColors.()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached wrapper delegate for the removeDot callback.
		/// </summary>
		static Delegate cb_removeDot_I;
#pragma warning disable 0169
		static Delegate GetRemoveDot_IHandler ()
		{
			if (cb_removeDot_I == null)
				cb_removeDot_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_RemoveDot_I);
			return cb_removeDot_I;
		}

		/// <summary>
		/// Java calls this to run the C# RemoveDot override on the managed peer of the receiver.
		/// </summary>
		static void n_RemoveDot_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveDot (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract: subclasses remove a dot for the int index Java passes in.
		/// </summary>
		[global::Android.Runtime.Register ("removeDot", "(I)V", "GetRemoveDot_IHandler")]
		public abstract void RemoveDot (int p0);

		/// <summary>
		/// Pager attached to this indicator, exposed through the IPager interface so that either a
		/// Java object or a C# implementation can fill it.
		/// </summary>
		public unsafe global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager Pager {
			[global::Android.Runtime.Register ("getPager", "()Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager;", "GetGetPagerHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getPager.()Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager;", this, null);
					// If the returned Java object has no managed peer yet, the Register attribute
					// on IPager makes the runtime wrap it in an IPagerInvoker; a null Java result
					// yields null.
					return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setPager", "(Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager;)V", "GetSetPager_Lcom_solnerex_viewpagerdotsindicator_BaseDotsIndicator_Pager_Handler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The cast to Java.Lang.Object requires the IPager implementation to derive
					// from it, as IPagerInvoker does, otherwise it throws InvalidCastException;
					// null is sent as a null reference.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setPager.(Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager;)V", this, __args);
				} finally {
				}
			}
		}


		/// <java-name>
		/// setPointsColor
		/// </java-name>
		[global::System.Obsolete ("deprecated")]
		[global::Android.Runtime.Register ("setPointsColor", "(I)V", "")]
		public unsafe void SetPointsColor (int color)
		{
			// Marked Obsolete on the C# side; the int goes to Java setPointsColor unchanged.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (color);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setPointsColor.(I)V", this, __args);
			} finally {
			}
		}


		/// <java-name>
		/// setViewPager
		/// </java-name>
		[global::Android.Runtime.Register ("setViewPager", "(Landroidx/viewpager/widget/ViewPager;)V", "")]
		public unsafe void SetViewPager (global::AndroidX.ViewPager.Widget.ViewPager viewPager)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Hands the ViewPager to Java; a null ViewPager becomes a null reference.
				__args [0] = new JniArgumentValue ((viewPager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) viewPager).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setViewPager.(Landroidx/viewpager/widget/ViewPager;)V", this, __args);
			} finally {
			}
		}


		/// <java-name>
		/// setWidth
		/// </java-name>
		[global::Android.Runtime.Register ("setWidth", "(Landroid/view/View;I)V", "")]
		public unsafe void SetWidth (global::Android.Views.View _this_setWidth_, int width)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// The view is the first Java argument and this indicator is the receiver, so the
				// width goes to the given view's call, not to the indicator itself.
				__args [0] = new JniArgumentValue ((_this_setWidth_ == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _this_setWidth_).Handle);
				__args [1] = new JniArgumentValue (width);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setWidth.(Landroid/view/View;I)V", this, __args);
			} finally {
			}
		}


		/// <java-name>
		/// isEmpty
		/// </java-name>
		[global::Android.Runtime.Register ("isEmpty", "(Landroidx/viewpager/widget/ViewPager;)Z", "")]
		protected unsafe bool IsEmpty (global::AndroidX.ViewPager.Widget.ViewPager _this_isEmpty_)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((_this_isEmpty_ == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _this_isEmpty_).Handle);
				// The ViewPager is the argument and this indicator the receiver; the boolean comes
				// straight from Java.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isEmpty.(Landroidx/viewpager/widget/ViewPager;)Z", this, __args);
				return __rm;
			} finally {
			}
		}


		/// <java-name>
		/// isInBounds
		/// </java-name>
		[global::Android.Runtime.Register ("isInBounds", "(Ljava/util/ArrayList;I)Z", "")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
		public unsafe bool IsInBounds (global::System.Collections.IList _this_isInBounds_, int index)
		{
			// The Java method's signature takes an ArrayList, so the managed list is first turned
			// into a local reference to a Java list; JavaTypeParameters records that the Java
			// method is generic in T, while the C# side takes an untyped IList.
			IntPtr native__this_isInBounds_ = global::Android.Runtime.JavaList.ToLocalJniHandle (_this_isInBounds_);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native__this_isInBounds_);
				__args [1] = new JniArgumentValue (index);
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isInBounds.(Ljava/util/ArrayList;I)Z", this, __args);
				return __rm;
			} finally {
				// The temporary list reference is released even when the Java call throws.
				JNIEnv.DeleteLocalRef (native__this_isInBounds_);
			}
		}


		/// <java-name>
		/// isNotEmpty
		/// </java-name>
		[global::Android.Runtime.Register ("isNotEmpty", "(Landroidx/viewpager/widget/ViewPager;)Z", "")]
		protected unsafe bool IsNotEmpty (global::AndroidX.ViewPager.Widget.ViewPager _this_isNotEmpty_)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((_this_isNotEmpty_ == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _this_isNotEmpty_).Handle);
				// Separate Java call; no relation to IsEmpty is enforced on the managed side.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isNotEmpty.(Landroidx/viewpager/widget/ViewPager;)Z", this, __args);
				return __rm;
			} finally {
			}
		}

		/// <java-name>
		/// com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type
		/// </java-name>
		[global::Android.Runtime.Register ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type", DoNotGenerateAcw=true)]
		public sealed class Type : global::Java.Lang.Enum {

			/// <summary>
			/// Cached static field ID, zero until Default is first read.
			/// </summary>
			static IntPtr DEFAULT_jfieldId;
			/// <java-name>
			/// DEFAULT
			/// </java-name>
			[global::Android.Runtime.Register ("DEFAULT")]
			public static global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type Default {
				get {
					// The class handle used here comes from Type's own _members, which shadows the
					// outer class's table inside this nested class.
					if (DEFAULT_jfieldId == IntPtr.Zero)
						DEFAULT_jfieldId = JNIEnv.GetStaticFieldID (_members.JniPeerType.PeerReference.Handle, "DEFAULT", "Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;");
					// Each read fetches the static field through JNI and takes ownership of the
					// returned local reference while wrapping it.
					return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type> (JNIEnv.GetStaticObjectField (_members.JniPeerType.PeerReference.Handle, DEFAULT_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same lazy field-ID pattern as DEFAULT, with its own cache.
			/// </summary>
			static IntPtr SPRING_jfieldId;
			/// <java-name>
			/// SPRING
			/// </java-name>
			[global::Android.Runtime.Register ("SPRING")]
			public static global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type Spring {
				get {
					if (SPRING_jfieldId == IntPtr.Zero)
						SPRING_jfieldId = JNIEnv.GetStaticFieldID (_members.JniPeerType.PeerReference.Handle, "SPRING", "Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;");
					return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type> (JNIEnv.GetStaticObjectField (_members.JniPeerType.PeerReference.Handle, SPRING_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same lazy field-ID pattern, cached separately for WORM.
			/// </summary>
			static IntPtr WORM_jfieldId;
			/// <java-name>
			/// WORM
			/// </java-name>
			[global::Android.Runtime.Register ("WORM")]
			public static global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type Worm {
				get {
					if (WORM_jfieldId == IntPtr.Zero)
						WORM_jfieldId = JNIEnv.GetStaticFieldID (_members.JniPeerType.PeerReference.Handle, "WORM", "Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;");
					return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type> (JNIEnv.GetStaticObjectField (_members.JniPeerType.PeerReference.Handle, WORM_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Table for the enum's Java class; all instance and static calls in Type resolve
			/// through it.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type", typeof (Type));

			/// <summary>
			/// Class handle of the enum, hiding Java.Lang.Enum's member of the same name.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}


			/// <summary>
			/// Internal, so Type values come only from wrapping existing Java constants, as the
			/// static getters, ValueOf and Values do.
			/// </summary>
			internal Type (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			public unsafe float DefaultSize {
				[global::Android.Runtime.Register ("getDefaultSize", "()F", "GetGetDefaultSizeHandler")]
				get {
					// Instance getter on each enum constant; the key names the Java getter and its
					// no-argument float signature.
					const string __id = "getDefaultSize.()F";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			public unsafe float DefaultSpacing {
				[global::Android.Runtime.Register ("getDefaultSpacing", "()F", "GetGetDefaultSpacingHandler")]
				get {
					// Per-constant float, read with a nonvirtual call and returned as Java gives
					// it.
					const string __id = "getDefaultSpacing.()F";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			public unsafe int DotsColorId {
				[global::Android.Runtime.Register ("getDotsColorId", "()I", "GetGetDotsColorIdHandler")]
				get {
					// Per-constant int, read from Java without conversion.
					const string __id = "getDotsColorId.()I";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			public unsafe int DotsCornerRadiusId {
				[global::Android.Runtime.Register ("getDotsCornerRadiusId", "()I", "GetGetDotsCornerRadiusIdHandler")]
				get {
					// Per-constant int from the Java getter, returned unchanged.
					const string __id = "getDotsCornerRadiusId.()I";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			public unsafe int DotsSizeId {
				[global::Android.Runtime.Register ("getDotsSizeId", "()I", "GetGetDotsSizeIdHandler")]
				get {
					// Per-constant int, one JNI call per read.
					const string __id = "getDotsSizeId.()I";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			public unsafe int DotsSpacingId {
				[global::Android.Runtime.Register ("getDotsSpacingId", "()I", "GetGetDotsSpacingIdHandler")]
				get {
					// Per-constant int, read the same way as the other Id getters.
					const string __id = "getDotsSpacingId.()I";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
					} finally {
					}
				}
			}

			/// <java-name>
			/// getStyleableId
			/// </java-name>
			[global::Android.Runtime.Register ("getStyleableId", "()[I", "")]
			public unsafe int[] GetStyleableId ()
			{
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getStyleableId.()[I", this, null);
					// The Java int[] is read into a managed int[] and TransferLocalRef lets
					// GetArray release the local reference.
					return (int[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (int));
				} finally {
				}
			}

			/// <java-name>
			/// valueOf
			/// </java-name>
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;", "")]
			public static unsafe global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type ValueOf (string p0)
			{
				// The managed name becomes a local Java string, deleted in finally after the call,
				// including when valueOf throws.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					// Static call with no receiver; Java enum valueOf accepts only an exact
					// constant name and throws for any other, and that Java exception surfaces in
					// C#.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;", __args);
					return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			/// <java-name>
			/// values
			/// </java-name>
			[global::Android.Runtime.Register ("values", "()[Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;", "")]
			public static unsafe global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type[] Values ()
			{
				try {
					// Static call with no arguments, so null is passed as the argument block.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Type;", null);
					// Converts the Java array into a managed array of Type peers, one element per
					// constant Java returns.
					return (global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.Type));
				} finally {
				}
			}

		}

		/// <java-name>
		/// com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Companion
		/// </java-name>
		[global::Android.Runtime.Register ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {

			/// <summary>
			/// Companion exposes no members here, only the table and overrides needed for a peer
			/// object.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Companion", typeof (Companion));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}


			/// <summary>
			/// Internal, so instances only wrap Java objects handed over by the runtime.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}

		/// <java-name>
		/// com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager
		/// </java-name>
		[global::Android.Runtime.Register ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager", DoNotGenerateAcw=true)]
		internal class IPagerInvoker : global::Java.Lang.Object, global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager {

			/// <summary>
			/// Table for the Java Pager interface, paired with the invoker type.
			/// </summary>
			internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager", typeof (IPagerInvoker));

			/// <summary>
			/// Class of the interface itself, used by Validate; distinct from the instance field
			/// class_ref.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Returns the instance field class_ref, the concrete class of the wrapped object,
			/// which inside this type shadows the outer class's static class_ref.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's concrete class; every method ID below is
			/// looked up against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a handle, letting the runtime decide whether to reuse a
			/// peer or build an invoker.
			/// </summary>
			public static global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (handle, transfer);
			}

			/// <summary>
			/// Runs as the argument to the base constructor, so the check happens before the handle
			/// is stored and no invoker is built around an object that does not implement Pager.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				// On failure the message names the object's actual Java class and the expected
				// interface.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.solnerex.viewpagerdotsindicator.BaseDotsIndicator.Pager"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference this invoker owns; zeroing it afterwards means a
			/// second Dispose skips the delete.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				// The base class then releases the reference to the wrapped object itself.
				base.Dispose (disposing);
			}

			public IPagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, so it is promoted to a global one that
				// outlives this JNI frame and the local copy is deleted at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached wrapper delegate that lets Java call Count on a C# class implementing IPager.
			/// </summary>
			static Delegate cb_getCount;
#pragma warning disable 0169
			static Delegate GetGetCountHandler ()
			{
				if (cb_getCount == null)
					cb_getCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCount);
				return cb_getCount;
			}

			/// <summary>
			/// Finds the managed implementation behind the Java receiver and returns its Count to
			/// Java.
			/// </summary>
			static int n_GetCount (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.Count;
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per invoker instance, zero until Count is first read.
			/// </summary>
			IntPtr id_getCount;
			public unsafe int Count {
				get {
					// Looked up on the object's concrete class, so the ID matches that class's
					// implementation.
					if (id_getCount == IntPtr.Zero)
						id_getCount = JNIEnv.GetMethodID (class_ref, "getCount", "()I");
					try {
						// A regular virtual JNI call, so Java overriding rules apply, unlike the
						// nonvirtual calls on BaseDotsIndicator.
						return JNIEnv.CallIntMethod  (Handle, id_getCount);
					} finally {
					}
				}
			}

			/// <summary>
			/// Cached wrapper delegate for the getCurrentItem callback.
			/// </summary>
			static Delegate cb_getCurrentItem;
#pragma warning disable 0169
			static Delegate GetGetCurrentItemHandler ()
			{
				if (cb_getCurrentItem == null)
					cb_getCurrentItem = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCurrentItem);
				return cb_getCurrentItem;
			}

			/// <summary>
			/// Lets Java read CurrentItem from a C# implementation of IPager.
			/// </summary>
			static int n_GetCurrentItem (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.CurrentItem;
			}
#pragma warning restore 0169

			IntPtr id_getCurrentItem;
			public unsafe int CurrentItem {
				get {
					// Lazy method-ID lookup on the concrete class, kept for this instance.
					if (id_getCurrentItem == IntPtr.Zero)
						id_getCurrentItem = JNIEnv.GetMethodID (class_ref, "getCurrentItem", "()I");
					try {
						return JNIEnv.CallIntMethod  (Handle, id_getCurrentItem);
					} finally {
					}
				}
			}

			/// <summary>
			/// Cached wrapper delegate for the isEmpty callback.
			/// </summary>
			static Delegate cb_isEmpty;
#pragma warning disable 0169
			static Delegate GetIsEmptyHandler ()
			{
				if (cb_isEmpty == null)
					cb_isEmpty = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsEmpty);
				return cb_isEmpty;
			}

			/// <summary>
			/// Lets Java read IsEmpty from a C# implementation.
			/// </summary>
			static bool n_IsEmpty (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.IsEmpty;
			}
#pragma warning restore 0169

			IntPtr id_isEmpty;
			public unsafe bool IsEmpty {
				get {
					// Lazy method-ID lookup, as for Count.
					if (id_isEmpty == IntPtr.Zero)
						id_isEmpty = JNIEnv.GetMethodID (class_ref, "isEmpty", "()Z");
					try {
						return JNIEnv.CallBooleanMethod  (Handle, id_isEmpty);
					} finally {
					}
				}
			}

			/// <summary>
			/// Cached wrapper delegate for the isNotEmpty callback.
			/// </summary>
			static Delegate cb_isNotEmpty;
#pragma warning disable 0169
			static Delegate GetIsNotEmptyHandler ()
			{
				if (cb_isNotEmpty == null)
					cb_isNotEmpty = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsNotEmpty);
				return cb_isNotEmpty;
			}

			/// <summary>
			/// Lets Java read IsNotEmpty from a C# implementation.
			/// </summary>
			static bool n_IsNotEmpty (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.IsNotEmpty;
			}
#pragma warning restore 0169

			IntPtr id_isNotEmpty;
			public unsafe bool IsNotEmpty {
				get {
					// Looked up and called on its own; this code never derives it from IsEmpty.
					if (id_isNotEmpty == IntPtr.Zero)
						id_isNotEmpty = JNIEnv.GetMethodID (class_ref, "isNotEmpty", "()Z");
					try {
						return JNIEnv.CallBooleanMethod  (Handle, id_isNotEmpty);
					} finally {
					}
				}
			}

			/// <summary>
			/// Cached wrapper delegate for the addOnPageChangeListener callback.
			/// </summary>
			static Delegate cb_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_;
#pragma warning disable 0169
			static Delegate GetAddOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_Handler ()
			{
				if (cb_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_ == null)
					cb_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AddOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_);
				return cb_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_;
			}

			/// <summary>
			/// Java calls this to pass a listener to a C# implementation of IPager.
			/// </summary>
			static void n_AddOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Both references belong to the Java caller, so each is wrapped with
				// DoNotTransfer.
				global::Com.Solnerex.Viewpagerdotsindicator.OnPageChangeListenerHelper p0 = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.OnPageChangeListenerHelper> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.AddOnPageChangeListener (p0);
			}
#pragma warning restore 0169

			IntPtr id_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_;
			public unsafe void AddOnPageChangeListener (global::Com.Solnerex.Viewpagerdotsindicator.OnPageChangeListenerHelper p0)
			{
				// Lazy method-ID lookup; the signature fixes the argument type to
				// OnPageChangeListenerHelper.
				if (id_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_ == IntPtr.Zero)
					id_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_ = JNIEnv.GetMethodID (class_ref, "addOnPageChangeListener", "(Lcom/solnerex/viewpagerdotsindicator/OnPageChangeListenerHelper;)V");
				JValue* __args = stackalloc JValue [1];
				// A null listener is sent as a null reference rather than rejected here.
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				JNIEnv.CallVoidMethod  (Handle, id_addOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_, __args);
			}

			/// <summary>
			/// Cached wrapper delegate for the removeOnPageChangeListener callback.
			/// </summary>
			static Delegate cb_removeOnPageChangeListener;
#pragma warning disable 0169
			static Delegate GetRemoveOnPageChangeListenerHandler ()
			{
				if (cb_removeOnPageChangeListener == null)
					cb_removeOnPageChangeListener = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RemoveOnPageChangeListener);
				return cb_removeOnPageChangeListener;
			}

			/// <summary>
			/// Lets Java ask a C# implementation to remove its listener; the call takes no
			/// argument.
			/// </summary>
			static void n_RemoveOnPageChangeListener (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.RemoveOnPageChangeListener ();
			}
#pragma warning restore 0169

			IntPtr id_removeOnPageChangeListener;
			public unsafe void RemoveOnPageChangeListener ()
			{
				// Lazy method-ID lookup; no argument block is needed for the call.
				if (id_removeOnPageChangeListener == IntPtr.Zero)
					id_removeOnPageChangeListener = JNIEnv.GetMethodID (class_ref, "removeOnPageChangeListener", "()V");
				try {
					JNIEnv.CallVoidMethod  (Handle, id_removeOnPageChangeListener);
				} finally {
				}
			}

			/// <summary>
			/// Cached wrapper delegate for the setCurrentItem callback.
			/// </summary>
			static Delegate cb_setCurrentItem_IZ;
#pragma warning disable 0169
			static Delegate GetSetCurrentItem_IZHandler ()
			{
				if (cb_setCurrentItem_IZ == null)
					cb_setCurrentItem_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>) n_SetCurrentItem_IZ);
				return cb_setCurrentItem_IZ;
			}

			/// <summary>
			/// Forwards both Java arguments to the C# implementation in the order they arrive.
			/// </summary>
			static void n_SetCurrentItem_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
			{
				global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager __this = global::Java.Lang.Object.GetObject<global::Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator.IPager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.SetCurrentItem (p0, p1);
			}
#pragma warning restore 0169

			IntPtr id_setCurrentItem_IZ;
			public unsafe void SetCurrentItem (int p0, bool p1)
			{
				// Lazy method-ID lookup for the two-argument setCurrentItem.
				if (id_setCurrentItem_IZ == IntPtr.Zero)
					id_setCurrentItem_IZ = JNIEnv.GetMethodID (class_ref, "setCurrentItem", "(IZ)V");
				// Entry order must match the "(IZ)V" signature: the int first, then the bool.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod  (Handle, id_setCurrentItem_IZ, __args);
			}

		}
		
		/// <summary>
		/// Ties the Java Pager interface to IPagerInvoker, so the runtime knows which type to use
		/// when it wraps a Java implementation.
		/// </summary>
		[global::Android.Runtime.Register ("com/solnerex/viewpagerdotsindicator/BaseDotsIndicator$Pager", "", "Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker")]
		public interface IPager : global::Android.Runtime.IJavaObject, IDisposable {
			

			int Count {
				// The third string names the callback getter and the type and assembly that hold
				// it, so a C# class implementing IPager can have Count called from Java.
				[global::Android.Runtime.Register ("getCount", "()I", "GetGetCountHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
				get;
			}

			int CurrentItem {
				[global::Android.Runtime.Register ("getCurrentItem", "()I", "GetGetCurrentItemHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
				get;
			}

			bool IsEmpty {
				[global::Android.Runtime.Register ("isEmpty", "()Z", "GetIsEmptyHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
				get;
			}

			bool IsNotEmpty {
				[global::Android.Runtime.Register ("isNotEmpty", "()Z", "GetIsNotEmptyHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
				get;
			}


			/// <summary>
			/// Same connector pattern: Java calls reach a C# implementation through IPagerInvoker's
			/// handler.
			/// </summary>
			[global::Android.Runtime.Register ("addOnPageChangeListener", "(Lcom/solnerex/viewpagerdotsindicator/OnPageChangeListenerHelper;)V", "GetAddOnPageChangeListener_Lcom_solnerex_viewpagerdotsindicator_OnPageChangeListenerHelper_Handler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
			void AddOnPageChangeListener (global::Com.Solnerex.Viewpagerdotsindicator.OnPageChangeListenerHelper p0);

			[global::Android.Runtime.Register ("removeOnPageChangeListener", "()V", "GetRemoveOnPageChangeListenerHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
			void RemoveOnPageChangeListener ();

			/// <summary>
			/// The int is passed first and the bool second, as in the Java signature.
			/// </summary>
			[global::Android.Runtime.Register ("setCurrentItem", "(IZ)V", "GetSetCurrentItem_IZHandler:Com.Solnerex.Viewpagerdotsindicator.BaseDotsIndicator/IPagerInvoker, ViewPagerDotsIndicator")]
			void SetCurrentItem (int p0, bool p1);

		}
	}
}
