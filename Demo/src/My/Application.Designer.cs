#pragma warning disable 1591

namespace My {
    using System;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.Devices;
    using System.ComponentModel;
    using System.Diagnostics;
    
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal class MyComputer : Computer {
        [global::System.Diagnostics.DebuggerHidden()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public MyComputer() {
        }
    }
}

namespace My {
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal sealed class MyProject {
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Forms")]
        internal static MyForms Forms {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return m_MyFormsObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
        internal static MyComputer Computer {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return m_ComputerObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
        internal static MyApplication Application {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return m_AppObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.User")]
        internal static global::Microsoft.VisualBasic.ApplicationServices.User User {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return m_UserObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.WebServices")]
        internal static MyWebServices WebServices {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return m_MyWebServicesObjectProvider.GetInstance;
            }
        }
        
        private static MyProject.ThreadSafeObjectProvider<MyProject.MyForms> m_MyFormsObjectProvider = new MyProject.ThreadSafeObjectProvider<MyProject.MyForms>();
        
        private static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();
        
        private static readonly ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<MyApplication>();
        
        private static readonly ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
        
        private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();
        
        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Windows.Forms.Form", "Create__Instance__", "Dispose__Instance__", "My.MyProject.Forms")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class MyForms {
            
            public Demo.alphaBlendFrm m_alphaBlendFrm;
            
            public Demo.bindToObjsPropsFrm m_bindToObjsPropsFrm;
            
            public Demo.contextSensitiveSearchFrm m_contextSensitiveSearchFrm;
            
            public Demo.customStylesGridFrm m_customStylesGridFrm;
            
            public Demo.dataBoundGridForm m_dataBoundGridForm;
            
            public Demo.dbImagesFrm m_dbImagesFrm;
            
            public Demo.demoExplorerFrm m_demoExplorerFrm;
            
            public Demo.dragDropFrm m_dragDropFrm;
            
            public Demo.folderBrowserFrm m_folderBrowserFrm;
            
            public Demo.HexEditor m_HexEditor;
            
            public Demo.performanceFrm m_performanceFrm;
            
            public Demo.sortGroupFrm m_sortGroupFrm;
            
            public Demo.splitViewsFrm m_splitViewsFrm;
            
            public Demo.SpreadSheetForm m_SpreadSheetForm;
            
            public Demo.taskManagerForm m_taskManagerForm;
            
            public Demo.treeListViewFrm m_treeListViewFrm;
            
            public Demo.treeViewFrm m_treeViewFrm;
            
            public Demo.virtualGridForm m_virtualGridForm;
            
            [global::System.ThreadStaticAttribute()]
            private static global::System.Collections.Hashtable m_FormBeingCreated;
            
            public Demo.alphaBlendFrm alphaBlendFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_alphaBlendFrm = Create__Instance__(this.m_alphaBlendFrm);
                    return this.m_alphaBlendFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_alphaBlendFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_alphaBlendFrm);
                }
            }
            
            public Demo.bindToObjsPropsFrm bindToObjsPropsFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_bindToObjsPropsFrm = Create__Instance__(this.m_bindToObjsPropsFrm);
                    return this.m_bindToObjsPropsFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_bindToObjsPropsFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_bindToObjsPropsFrm);
                }
            }
            
            public Demo.contextSensitiveSearchFrm contextSensitiveSearchFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_contextSensitiveSearchFrm = Create__Instance__(this.m_contextSensitiveSearchFrm);
                    return this.m_contextSensitiveSearchFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_contextSensitiveSearchFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_contextSensitiveSearchFrm);
                }
            }
            
            public Demo.customStylesGridFrm customStylesGridFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_customStylesGridFrm = Create__Instance__(this.m_customStylesGridFrm);
                    return this.m_customStylesGridFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_customStylesGridFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_customStylesGridFrm);
                }
            }
            
            public Demo.dataBoundGridForm dataBoundGridForm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_dataBoundGridForm = Create__Instance__(this.m_dataBoundGridForm);
                    return this.m_dataBoundGridForm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_dataBoundGridForm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_dataBoundGridForm);
                }
            }
            
            public Demo.dbImagesFrm dbImagesFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_dbImagesFrm = Create__Instance__(this.m_dbImagesFrm);
                    return this.m_dbImagesFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_dbImagesFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_dbImagesFrm);
                }
            }
            
            public Demo.demoExplorerFrm demoExplorerFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_demoExplorerFrm = Create__Instance__(this.m_demoExplorerFrm);
                    return this.m_demoExplorerFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_demoExplorerFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_demoExplorerFrm);
                }
            }
            
            public Demo.dragDropFrm dragDropFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_dragDropFrm = Create__Instance__(this.m_dragDropFrm);
                    return this.m_dragDropFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_dragDropFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_dragDropFrm);
                }
            }
            
            public Demo.folderBrowserFrm folderBrowserFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_folderBrowserFrm = Create__Instance__(this.m_folderBrowserFrm);
                    return this.m_folderBrowserFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_folderBrowserFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_folderBrowserFrm);
                }
            }
            
            public Demo.HexEditor HexEditor {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_HexEditor = Create__Instance__(this.m_HexEditor);
                    return this.m_HexEditor;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_HexEditor)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_HexEditor);
                }
            }
            
            public Demo.performanceFrm performanceFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_performanceFrm = Create__Instance__(this.m_performanceFrm);
                    return this.m_performanceFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_performanceFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_performanceFrm);
                }
            }
            
            public Demo.sortGroupFrm sortGroupFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_sortGroupFrm = Create__Instance__(this.m_sortGroupFrm);
                    return this.m_sortGroupFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_sortGroupFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_sortGroupFrm);
                }
            }
            
            public Demo.splitViewsFrm splitViewsFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_splitViewsFrm = Create__Instance__(this.m_splitViewsFrm);
                    return this.m_splitViewsFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_splitViewsFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_splitViewsFrm);
                }
            }
            
            public Demo.SpreadSheetForm SpreadSheetForm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_SpreadSheetForm = Create__Instance__(this.m_SpreadSheetForm);
                    return this.m_SpreadSheetForm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_SpreadSheetForm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_SpreadSheetForm);
                }
            }
            
            public Demo.taskManagerForm taskManagerForm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_taskManagerForm = Create__Instance__(this.m_taskManagerForm);
                    return this.m_taskManagerForm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_taskManagerForm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_taskManagerForm);
                }
            }
            
            public Demo.treeListViewFrm treeListViewFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_treeListViewFrm = Create__Instance__(this.m_treeListViewFrm);
                    return this.m_treeListViewFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_treeListViewFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_treeListViewFrm);
                }
            }
            
            public Demo.treeViewFrm treeViewFrm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_treeViewFrm = Create__Instance__(this.m_treeViewFrm);
                    return this.m_treeViewFrm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_treeViewFrm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_treeViewFrm);
                }
            }
            
            public Demo.virtualGridForm virtualGridForm {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    this.m_virtualGridForm = Create__Instance__(this.m_virtualGridForm);
                    return this.m_virtualGridForm;
                }
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                set {
                    if ((value == this.m_virtualGridForm)) {
                        return;
                    }
                    if ((value != null)) {
                        throw new System.ArgumentException("Property can only be set to Nothing");
                    }
                    this.Dispose__Instance__(ref this.m_virtualGridForm);
                }
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            private static T Create__Instance__<T>(T Instance) where T : System.Windows.Forms.Form, new() {
                if (((Instance == null) 
                            || Instance.IsDisposed)) {
                    if ((m_FormBeingCreated != null)) {
                        if (m_FormBeingCreated.ContainsKey(typeof(T))) {
                            throw new System.InvalidOperationException(Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_RecursiveFormCreate"));
                        }
                    }
                    else {
                        m_FormBeingCreated = new global::System.Collections.Hashtable();
                    }
                    m_FormBeingCreated.Add(typeof(T), null);
                    try {
                        return new T();
                    }
                    catch (System.Reflection.TargetInvocationException ex) when (SetProjectError(ex) && (ex.InnerException != null)) {
                        throw new System.InvalidOperationException(Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_SeeInnerException", ex.InnerException.Message), ex.InnerException);
                    }
                    finally {
                        m_FormBeingCreated.Remove(typeof(T));
                    }
                }
                else {
                    return Instance;
                }
            }
            
            private static bool SetProjectError(System.Exception exception) {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exception);
                return true;
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            private void Dispose__Instance__<T>(ref T instance) where T : System.Windows.Forms.Form {
                instance.Dispose();
                instance = null;
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MyForms() {
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                return base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal new System.Type GetType() {
                return typeof(MyProject.MyForms);
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString() {
                return base.ToString();
            }
        }
        
        [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new() {
            
            [global::System.ThreadStaticAttribute()]
            private static T m_ThreadStaticValue;
            
            internal T GetInstance {
                [global::System.Diagnostics.DebuggerHidden()]
                get {
                    if ((ThreadSafeObjectProvider<T>.m_ThreadStaticValue == null)) {
                        ThreadSafeObjectProvider<T>.m_ThreadStaticValue = new T();
                    }
                    return ThreadSafeObjectProvider<T>.m_ThreadStaticValue;
                }
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider() {
            }
        }
        
        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class MyWebServices {
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                return base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal new System.Type GetType() {
                return typeof(MyProject.MyWebServices);
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString() {
                return base.ToString();
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            private static T Create__Instance__<T>(T instance) where T : new() {
                if ((instance == null)) {
                    return new T();
                }
                else {
                    return instance;
                }
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            private void Dispose__Instance__<T>(ref T instance) {
                instance = default(T);
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MyWebServices() {
            }
        }
    }
}
#pragma warning restore 1591
