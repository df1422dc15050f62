namespace My {
    using Microsoft.VisualBasic.ApplicationServices;
    using System.ComponentModel;
    using System.Diagnostics;
    
    
    /// <summary>Class that supports the My.Application object.</summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal class MyApplication : ConsoleApplicationBase {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MyApplication() {
        }
    }
}
