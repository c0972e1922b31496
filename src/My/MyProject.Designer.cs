namespace SendToRecycleBin.My {
    
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    internal static class MyProject {
        
        private static readonly MyApplication application = new MyApplication();
        
        private static readonly MyComputer computer = new MyComputer();
        
        [System.Diagnostics.DebuggerHiddenAttribute()]
        internal static MyApplication Application {
            get {
                return application;
            }
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute()]
        internal static MyComputer Computer {
            get {
                return computer;
            }
        }
    }
}
