/*
 * Serves ~/Default.aspx on top of _Default. The constructor records the page's path and, once per
 * type, the files the page depends on. FrameworkInitialize then builds the control tree, attaches
 * those dependencies and turns on request input validation. The tree uses the master page
 * ~/_base.master and fills its "sctCSS", "sctJS" and "sctBody" placeholders through template
 * builders that add literal markup, plus, in the body, the htmlData Literal that
 * _Default.Page_Load sets. Each control creation reports itself to an optional browser-link
 * tracing helper found once by reflection, and the report is skipped when that helper can't be
 * loaded.
 */
namespace ASP {
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class default_aspx : global::_Default, System.Web.IHttpHandler {
        
        /// <summary>
        /// Shared by every instance of this page type, so only a constructor that finds it false
        /// builds the dependency list.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Holds the wrapped dependency list built in the constructor; it stays null until the
        /// first constructor runs and is then added to each page instance in FrameworkInitialize.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Resolved once when the type is initialized; when it is null, every trace call in this
        /// class does nothing.
        /// </summary>
        private static System.Reflection.MethodInfo __PageInspector_SetTraceDataMethod = __PageInspector_LoadHelper("SetTraceData");
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public default_aspx() {
            string[] dependencies;
            // Identifies the page by its app-relative path, the same path listed first among the
            // dependencies below.
            this.AppRelativeVirtualPath = "~/Default.aspx";
            if ((global::ASP.default_aspx.@__initialized == false)) {
                // Four entries: this page's markup and code file, and the master page's markup and
                // code file.
                dependencies = new string[4];
                dependencies[0] = "~/Default.aspx";
                dependencies[1] = "~/_base.master";
                dependencies[2] = "~/_base.master.cs";
                dependencies[3] = "~/Default.aspx.cs";
                global::ASP.default_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.default_aspx.@__initialized = true;
            }
            this.Server.ScriptTimeout = 30000000;
        }
        
        /// <summary>
        /// Creates the markup for the "sctCSS" placeholder, a stylesheet link whose "?[CACHE]"
        /// query text is emitted exactly as written; setting TemplateControl ties the literal to
        /// this page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control2() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n\t<link href=\"css/app/Default.css?[CACHE]\" rel=\"stylesheet\" />\r\n");
            @__ctrl.TemplateControl = this;
            // The values after the control go to the tracing helper unchanged; the last flag is
            // true for each plain literal in this class and false only for the named htmlData
            // control.
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        207,
                        65,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Looks the helper type up by assembly-qualified name with throwOnError set to false, so a
        /// missing assembly gives null instead of an exception, and this method then returns null
        /// as well.
        /// </summary>
        private static System.Reflection.MethodInfo __PageInspector_LoadHelper(string helperName) {
            System.Type helpers = System.Type.GetType("Microsoft.WebTools.BrowserLink.Runtime.WebForms.TraceHelpers, Microsoft.WebTools.BrowserLink.Tracing, Version=17.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", false, false);
            if ((helpers != null)) {
                return helpers.GetMethod(helperName);
            }
            return null;
        }
        
        /// <summary>
        /// Invokes the helper as a static method, which is why the target is null; when the helper
        /// was not found, nothing is called, so building controls never depends on tracing.
        /// </summary>
        private void __PageInspector_SetTraceData(params object[] parameters) {
            if ((global::ASP.default_aspx.__PageInspector_SetTraceDataMethod != null)) {
                global::ASP.default_aspx.__PageInspector_SetTraceDataMethod.Invoke(null, parameters);
            }
        }
        
        /// <summary>
        /// Template body for "sctCSS": it receives the container created for that placeholder and
        /// adds the stylesheet literal as its only child through IParserAccessor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlcss(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control2();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
        }
        
        /// <summary>
        /// Creates the script tag for "sctJS", with the same verbatim "?[CACHE]" query as the
        /// stylesheet link.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control3() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n\t<script src=\"js/app/Default.js?[CACHE]\"></script>\r\n");
            @__ctrl.TemplateControl = this;
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        355,
                        54,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Template body for "sctJS", following the same pattern as the CSS template with the
        /// script literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControljs(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control3();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
        }
        
        /// <summary>
        /// Static header, main and footer elements that open the "sctBody" content.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.LiteralControl @__BuildControl__control4() {
            global::System.Web.UI.LiteralControl @__ctrl;
            @__ctrl = new global::System.Web.UI.LiteralControl("\r\n<header></header>\r\n<main></main>\r\n<footer></footer>\r\n");
            @__ctrl.TemplateControl = this;
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        498,
                        55,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Asks HttpRuntime.WebObjectActivator for the Literal first, so a registered service
        /// provider can supply it, and otherwise constructs one directly. Storing it in the
        /// inherited htmlData field is what lets Page_Load write to it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Literal @__BuildControlhtmlData() {
            global::System.Web.UI.WebControls.Literal @__ctrl;
            if ((global::System.Web.HttpRuntime.WebObjectActivator != null)) {
                @__ctrl = ((global::System.Web.UI.WebControls.Literal)(global::System.Web.HttpRuntime.WebObjectActivator.GetService(typeof(global::System.Web.UI.WebControls.Literal))));
            } else {
                @__ctrl = new global::System.Web.UI.WebControls.Literal();
            }
            this.htmlData = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "htmlData";
            this.@__PageInspector_SetTraceData(new object[] {
                        @__ctrl,
                        null,
                        553,
                        44,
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
                        597,
                        2,
                        true});
            return @__ctrl;
        }
        
        /// <summary>
        /// Adds the body content in document order: skeleton markup, then the htmlData Literal,
        /// then a line break. Changing the order of the AddParsedSubObject calls changes the
        /// rendered order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlbody(System.Web.UI.Control @__ctrl) {
            global::System.Web.UI.LiteralControl @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control4();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            global::System.Web.UI.WebControls.Literal @__ctrl2;
            @__ctrl2 = this.@__BuildControlhtmlData();
            @__parser.AddParsedSubObject(@__ctrl2);
            global::System.Web.UI.LiteralControl @__ctrl3;
            @__ctrl3 = this.@__BuildControl__control5();
            @__parser.AddParsedSubObject(@__ctrl3);
        }
        
        /// <summary>
        /// Sets the title and master page before the content templates are registered. Each
        /// template key has to match a ContentPlaceHolder ID in ~/_base.master for its content to
        /// appear. The three whitespace literals are added directly to the page, outside every
        /// content template.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(default_aspx @__ctrl) {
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
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n\r\n"));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
        }
        
        /// <summary>
        /// Order matters: the base setup runs first, then the control tree, then the shared
        /// dependency list, and last ValidateInput, which makes later reads of form, query string
        /// and cookie values subject to request validation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            @__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.default_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns a fixed hash for this page's control hierarchy instead of computing one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 1261782984;
        }
        
        /// <summary>
        /// Page.ProcessRequest runs the full page lifecycle, including FrameworkInitialize and the
        /// load events.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
