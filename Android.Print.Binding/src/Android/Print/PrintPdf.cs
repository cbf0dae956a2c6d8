/*
 * Lets .NET code create and drive the Java class android/print/PrintPdf through JNI, and lets Java
 * calls to its print method reach a managed override. The static _members object holds the JNI
 * class and member lookups that every constructor, property and method here uses. A managed call
 * to Print turns its arguments into JNI handles, calls the Java method, then copies the page-range
 * array back. A Java call to print on an instance whose managed type overrides Print comes in
 * through the delegate built by the handler getter, and n_Print turns the handles into managed
 * objects before calling Print.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Print {

	// Metadata.xml XPath class reference: path="/api/package[@name='android.print']/class[@name='PrintPdf']"
	[global::Android.Runtime.Register ("android/print/PrintPdf", DoNotGenerateAcw=true)]
	public class PrintPdf : global::Java.Lang.Object {

		/// <summary>
		/// Cached callback delegate. It is built on the first handler request and reused after
		/// that.
		/// </summary>
		static Delegate cb_print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on Print names this getter, so the runtime calls it to get the
		/// native callback when a managed subclass overrides Print.
		/// </summary>
		static Delegate GetPrint_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_Handler ()
		{
			if (cb_print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_ == null)
				cb_print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLL_V) n_Print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_);
			return cb_print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_;
		}

		/// <summary>
		/// Native entry point for Java calls to print. Its parameters follow _JniMarshal_PPLLLL_V:
		/// the JNI environment, the receiver, then the four object references in Java signature
		/// order.
		/// </summary>
		static void n_Print_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_printAdapter, IntPtr native_pageRange, IntPtr native_printAttributes, IntPtr native_file)
		{
			// DoNotTransfer is used because these handles belong to the current JNI call, so the
			// wrappers do not take ownership of them.
			global::Android.Print.PrintPdf __this = global::Java.Lang.Object.GetObject<global::Android.Print.PrintPdf> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Print.PrintDocumentAdapter printAdapter = global::Java.Lang.Object.GetObject<global::Android.Print.PrintDocumentAdapter> (native_printAdapter, JniHandleOwnership.DoNotTransfer);
			global::Android.Print.PageRange[] pageRange = (global::Android.Print.PageRange[]) JNIEnv.GetArray (native_pageRange, JniHandleOwnership.DoNotTransfer, typeof (global::Android.Print.PageRange));
			global::Android.Print.PrintAttributes printAttributes = global::Java.Lang.Object.GetObject<global::Android.Print.PrintAttributes> (native_printAttributes, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelFileDescriptor file = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelFileDescriptor> (native_file, JniHandleOwnership.DoNotTransfer);
			__this.Print (printAdapter, pageRange, printAttributes, file);
			// Copies elements the managed override may have replaced back into the Java array. A
			// null array has nothing to copy back.
			if (pageRange != null)
				JNIEnv.CopyArray (pageRange, native_pageRange);
		}
#pragma warning restore 0169

		/// <summary>
		/// JNI class handle for android/print/PrintPdf, read from the shared _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='android.print']/class[@name='PrintPdf']/field[@name='WriteFinished']"
		[Register ("WriteFinished")]
		public bool WriteFinished {
			// The field is looked up by name plus the JNI type code Z (boolean). Each get and set
			// is a separate JNI access with no caching.
			get { return _members.InstanceFields.GetBooleanValue ("WriteFinished.Z", this); }
			set { _members.InstanceFields.SetValue ("WriteFinished.Z", this, value); }
		}

		/// <summary>
		/// Created once for the type and shared by all instances.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("android/print/PrintPdf", typeof (PrintPdf));

		/// <summary>
		/// Wraps an existing Java object. The transfer argument decides whether the wrapper takes
		/// ownership of the reference.
		/// </summary>
		protected PrintPdf (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='android.print']/class[@name='PrintPdf']/constructor[@name='PrintPdf' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe PrintPdf () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached, so no second Java object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass create the Java type registered for that
			// subclass instead of PrintPdf.
			JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The wrapper takes over the local reference returned by the Java no-argument
			// constructor.
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='android.print']/class[@name='PrintPdf']/method[@name='print' and count(parameter)=4 and parameter[1][@type='android.print.PrintDocumentAdapter'] and parameter[2][@type='android.print.PageRange[]'] and parameter[3][@type='android.print.PrintAttributes'] and parameter[4][@type='android.os.ParcelFileDescriptor']]"
		[Register ("print", "(Landroid/print/PrintDocumentAdapter;[Landroid/print/PageRange;Landroid/print/PrintAttributes;Landroid/os/ParcelFileDescriptor;)V", "GetPrint_Landroid_print_PrintDocumentAdapter_arrayLandroid_print_PageRange_Landroid_print_PrintAttributes_Landroid_os_ParcelFileDescriptor_Handler")]
		public virtual unsafe void Print (global::Android.Print.PrintDocumentAdapter printAdapter, global::Android.Print.PageRange[] pageRange, global::Android.Print.PrintAttributes printAttributes, global::Android.OS.ParcelFileDescriptor file)
		{
			IntPtr native_pageRange = JNIEnv.NewArray (pageRange);
			try {
				// Four argument slots on the stack, filled in the order of the Java signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				// A null managed argument is passed to Java as a null reference.
				__args [0] = new JniArgumentValue ((printAdapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printAdapter).Handle);
				__args [1] = new JniArgumentValue (native_pageRange);
				__args [2] = new JniArgumentValue ((printAttributes == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printAttributes).Handle);
				__args [3] = new JniArgumentValue ((file == null) ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("print.(Landroid/print/PrintDocumentAdapter;[Landroid/print/PageRange;Landroid/print/PrintAttributes;Landroid/os/ParcelFileDescriptor;)V", this, __args);
			} finally {
				if (pageRange != null) {
					// Runs in finally, so any changes Java made to the array are copied back and
					// the local array reference is freed even when the Java call throws.
					JNIEnv.CopyArray (native_pageRange, pageRange);
					JNIEnv.DeleteLocalRef (native_pageRange);
				}

				// Keeps the managed wrappers reachable until the call ends, so their handles
				// cannot be released while Java is still using them.
				GC.KeepAlive (printAdapter);
				GC.KeepAlive (pageRange);
				GC.KeepAlive (printAttributes);
				GC.KeepAlive (file);
			}
		}
	}
}

/// <summary>
/// Delegate shape for the native print callback: environment, receiver, four object references, and
/// no return value.
/// </summary>
delegate void _JniMarshal_PPLLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, IntPtr p3);
