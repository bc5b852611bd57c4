/*
 * Serves ~/RestorePwd.aspx on top of RestorePwd, using the same master page and the same three
 * placeholders as the default page. The constructor fixes the page path and, once per type, the
 * list of files it depends on. FrameworkInitialize builds the tree from template builders for
 * "sctCSS", "sctJS" and "sctBody"; the body holds the htmlRestorePwdBody Literal between two line
 * breaks. Unlike the default page, this page turns off automatic event wiring, so handlers named
 * like Page_Load are not hooked up by name. Control creation reports to a browser-link tracing
 * helper only when that helper could be loaded.
 */
namespace ASP {
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class restorepwd_aspx : global::RestorePwd, System.Web.IHttpHandler {
        
        /// <summary>
        /// Type-wide flag; the first constructor that sees it false fills the dependency list and
        /// then sets it.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Built once by the constructor and attached to every instance in FrameworkInitialize; it
        /// is null before the first construction.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Null when the tracing type or method can't be found, which turns every trace report in
        /// this class into a no-op.
        /// </summary>
        private static System.Reflection.MethodInfo __PageInspector_SetTraceDataMethod = __PageInspector_LoadHelper("SetTraceData");
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public restorepwd_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/RestorePwd.aspx";
            if ((global::ASP.restorepwd_aspx.@__initialized == false)) {
                // Lists this page's markup and code file along with the master page's two files.
                dependencies = new string[4];
                dependencies[0] = "~/RestorePwd.aspx";
                dependencies[1] = "~/_base.master";
                dependencies[2] = "~/_base.master.cs";
                dependencies[3] = "~/RestorePwd.aspx.cs";
                global::ASP.restorepwd_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.restorepwd_aspx.@__initialized = true;
            }
            this.Server.ScriptTimeout = 30000000;
        }
        
        /// <summary>
        /// Returning false disables automatic wiring of Page_* methods by name, so any handler in
        /// RestorePwd has to be attached explicitly to run.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Stylesheet link for "sctCSS"; the "?[CACHE]" query is sent exactly as written.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control2() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n\t<link href=\"css/app/RestorePwd.css?[CACHE]\" rel=\"stylesheet\" />\r\n");
            @__ctrl.TemplateControl = this;
            // Values after the control pass straight to the helper; the last flag is true for
            // literals and false for the named Literal.
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        215,
                        68,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Uses Type.GetType with throwOnError false, so an absent tracing assembly yields null
        /// here instead of failing type initialization.
        /// </summary>
        private static System.Reflection.MethodInfo __PageInspector_LoadHelper(string helperName) {
            System.Type helpers = System.Type.GetType("Microsoft.WebTools.BrowserLink.Runtime.WebForms.TraceHelpers, Microsoft.WebTools.BrowserLink.Tracing, Version=17.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", false, false);
            if ((helpers != null)) {
                return helpers.GetMethod(helperName);
            }
            return null;
        }
        
        /// <summary>
        /// Calls the helper as a static method, so the target is null; when the helper was not
        /// found, nothing happens.
        /// </summary>
        private void __PageInspector_SetTraceData(params object[] parameters) {
            if ((global::ASP.restorepwd_aspx.__PageInspector_SetTraceDataMethod != null)) {
                global::ASP.restorepwd_aspx.__PageInspector_SetTraceDataMethod.Invoke(null, parameters);
            }
        }
        
        /// <summary>
        /// Fills the container for "sctCSS" with the single stylesheet literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlcss(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control2();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
        }
        
        /// <summary>
        /// Script tag for "sctJS", with the same verbatim "?[CACHE]" query.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control3() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n\t<script src=\"js/app/RestorePwd.js?[CACHE]\"></script>\r\n");
            @__ctrl.TemplateControl = this;
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        366,
                        57,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills the container for "sctJS" with the single script literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControljs(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control3();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control4() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n");
            @__ctrl.TemplateControl = this;
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        510,
                        2,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Takes the Literal from HttpRuntime.WebObjectActivator when a provider is registered and
        /// creates it directly otherwise. Assigning it to the inherited htmlRestorePwdBody field is
        /// how the code-behind reaches it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Literal @__BuildControlhtmlRestorePwdBody() {
            global::System.Web.UI.WebControls.Literal @__ctrl;
            if ((global::System.Web.HttpRuntime.WebObjectActivator != null)) {
                @__ctrl = ((global::System.Web.UI.WebControls.Literal)(global::System.Web.HttpRuntime.WebObjectActivator.GetService(typeof(global::System.Web.UI.WebControls.Literal))));
            } else {
                @__ctrl = new global::System.Web.UI.WebControls.Literal();
            }
            this.htmlRestorePwdBody = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "htmlRestorePwdBody";
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        512,
                        54,
                        false});
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control5() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n");
            @__ctrl.TemplateControl = this;
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        566,
                        2,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Body order is a line break, the htmlRestorePwdBody Literal, then another line break; the
        /// calls must stay in this order to keep that output.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlbody(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control4();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            global::System.Web.UI.WebControls.Literal @__ctrl2;
            @__ctrl2 = this.@__BuildControlhtmlRestorePwdBody();
            @__parser.AddParsedSubObject(@__ctrl2);
            global::System.Web.UI.LiteralControl @__ctrl3;
            @__ctrl3 = this.@__BuildControl__control5();
            @__parser.AddParsedSubObject(@__ctrl3);
        }
        
        /// <summary>
        /// Sets the title and master page, then registers the three content templates under keys
        /// that must match ContentPlaceHolder IDs in ~/_base.master. Two whitespace literals are
        /// added directly to the page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(restorepwd_aspx @__ctrl) {
            System.Web.UI.IParserAccessor @__parser;
            @__ctrl.Title = "";
            @__ctrl.MasterPageFile = "~/_base.master";
            @__ctrl.InitializeCulture();
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            System.Web.UI.ITemplate css_template = new System.Web.UI.CompiledTemplateBuilder(@__BuildControlcss);
            @__ctrl.AddContentTemplate("sctCSS", css_template);
            System.Web.UI.ITemplate js_template = new System.Web.UI.CompiledTemplateBuilder(@__BuildControljs);
            @__ctrl.AddContentTemplate("sctJS", js_template);
            System.Web.UI.ITemplate body_template = new System.Web.UI.CompiledTemplateBuilder(@__BuildControlbody);
            @__ctrl.AddContentTemplate("sctBody", body_template);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
        }
        
        /// <summary>
        /// Runs the base setup, then builds the tree, attaches the once-built dependency list and
        /// calls ValidateInput so that later reads of form, query string and cookie values are
        /// validated.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            @__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.restorepwd_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns a fixed hash for this page's control hierarchy; it differs from the default
        /// page's value.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 2114183561;
        }
        
        /// <summary>
        /// Hands the request to Page.ProcessRequest, which runs the whole page lifecycle.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
