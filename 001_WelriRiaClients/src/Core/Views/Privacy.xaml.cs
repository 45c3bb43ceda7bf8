/*
 * Shows a fixed Chinese privacy policy in a popup page and saves whether the user accepted it. The
 * constructor builds the XAML controls and then loads the HTML into the WebView. Both button
 * handlers call agree, which writes the shared CommonData.DefaultConfigData object to
 * defaultConfig.data as JSON. On reject the process then exits; on accept the popup is closed. The
 * file is always written before either of those steps.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using WelriRia.Clients.Core.Resx;
using System;
using System.IO;
using Newtonsoft.Json;using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Privacy : PopupPage
    {
        /// <summary>
        /// This is a verbatim string, so each doubled quote becomes one quote character in the
        /// markup. The policy text is fixed in code and is shown whatever the current language.
        /// </summary>
        private string htmlContent = @"<html>
<body>
<p class=""p1""><span class=""s1"">本应用尊重并保护所有使用服务用户的个人隐私权。为了给您提供更准确、更有个性化的服务，本应用会按照本隐私权政策的规定使用和披露您的个人信息。但本应用将以高度的勤勉、审慎义务对待这些信息。除本隐私权政策另有规定外，在未征得您事先许可的情况下，本应用不会将这些信息对外披露或向第三方提供。本应用会不时更新本隐私权政策。</span><span class=""s2""> </span><span class=""s1"">您在同意本应用服务使用协议之时，即视为您已经同意本隐私权政策全部内容。本隐私权政策属于本应用服务使用协议不可分割的一部分。</span></p>
<ul class=""ul1"">
  <li class=""li2""><span class=""s3""></span><span class=""s1"">适用范围</span></li>
</ul>
<p class=""p1""><span class=""s2"">(a) </span><span class=""s1"">在您注册本应用帐号时，您根据本应用要求提供的个人注册信息；</span></p>
<p class=""p1""><span class=""s2"">(b) </span><span class=""s1"">在您使用本应用网络服务，或访问本应用平台网页时，本应用自动接收并记录的您的浏览器和计算机上的信息，包括但不限于您的</span><span class=""s2"">IP</span><span class=""s1"">地址、浏览器的类型、使用的语言、访问日期和时间、软硬件特征信息及您需求的网页记录等数据；</span></p>
<p class=""p1""><span class=""s2"">(c) </span><span class=""s1"">本应用通过合法途径从商业伙伴处取得的用户个人数据。</span></p>
<p class=""p1""><span class=""s1"">您了解并同意，以下信息不适用本隐私权政策：</span></p>
<p class=""p1""><span class=""s2"">(a) </span><span class=""s1"">您在使用本应用平台提供的搜索服务时输入的关键字信息；</span></p>
<p class=""p1""><span class=""s2"">(b) </span><span class=""s1"">本应用收集到的您在本应用发布的有关信息数据，包括但不限于参与活动、成交信息及评价详情；</span></p>
<p class=""p1""><span class=""s2"">(c) </span><span class=""s1"">违反法律规定或违反本应用规则行为及本应用已对您采取的措施。</span></p>
<ul class=""ul1"">
  <li class=""li2""><span class=""s3""></span><span class=""s1"">信息使用</span></li>
</ul>
<p class=""p1""><span class=""s2"">(a)</span><span class=""s1"">本应用不会向任何无关第三方提供、出售、出租、分享或交易您的个人信息，除非事先得到您的许可，或该第三方和本应用（含本应用关联公司）单独或共同为您提供服务，且在该服务结束后，其将被禁止访问包括其以前能够访问的所有这些资料。</span></p>
<p class=""p1""><span class=""s2"">(b) </span><span class=""s1"">本应用亦不允许任何第三方以任何手段收集、编辑、出售或者无偿传播您的个人信息。任何本应用平台用户如从事上述活动，一经发现，本应用有权立即终止与该用户的服务协议。</span></p>
<p class=""p1""><span class=""s2"">(c) </span><span class=""s1"">为服务用户的目的，本应用可能通过使用您的个人信息，向您提供您感兴趣的信息，包括但不限于向您发出产品和服务信息，或者与本应用合作伙伴共享信息以便他们向您发送有关其产品和服务的信息（后者需要您的事先同意）。</span></p>
<ul class=""ul1"">
  <li class=""li2""><span class=""s3""></span><span class=""s1"">信息披露</span></li>
</ul>
<p class=""p1""><span class=""s1"">在如下情况下，本应用将依据您的个人意愿或法律的规定全部或部分的披露您的个人信息：</span></p>
<p class=""p1""><span class=""s2"">(a) </span><span class=""s1"">经您事先同意，向第三方披露；</span></p>
<p class=""p1""><span class=""s2"">(b)</span><span class=""s1"">为提供您所要求的产品和服务，而必须和第三方分享您的个人信息；</span></p>
<p class=""p1""><span class=""s2"">(c) </span><span class=""s1"">根据法律的有关规定，或者行政或司法机构的要求，向第三方或者行政、司法机构披露；</span></p>
<p class=""p1""><span class=""s2"">(d) </span><span class=""s1"">如您出现违反中国有关法律、法规或者本应用服务协议或相关规则的情况，需要向第三方披露；</span></p>
<p class=""p1""><span class=""s2"">(e) </span><span class=""s1"">如您是适格的知识产权投诉人并已提起投诉，应被投诉人要求，向被投诉人披露，以便双方处理可能的权利纠纷；</span></p>
<p class=""p1""><span class=""s2"">(f) </span><span class=""s1"">在本应用平台上创建的某一交易中，如交易任何一方履行或部分履行了交易义务并提出信息披露请求的，本应用有权决定向该用户提供其交易对方的联络方式等必要信息，以促成交易的完成或纠纷的解决。</span></p>
<p class=""p1""><span class=""s2"">(g) </span><span class=""s1"">其它本应用根据法律、法规或者网站政策认为合适的披露。</span></p>
<ul class=""ul1"">
  <li class=""li2""><span class=""s3""></span><span class=""s1"">信息存储和交换</span></li>
</ul>
<p class=""p1""><span class=""s1"">本应用收集的有关您的信息和资料将保存在本应用及（或）其关联公司的服务器上，这些信息和资料可能传送至您所在国家、地区或本应用收集信息和资料所在地的境外并在境外被访问、存储和展示。</span></p>
<ul class=""ul1"">
  <li class=""li3""><span class=""s4""></span><span class=""s1"">Cookie</span><span class=""s5"">的使用</span></li>
</ul>
<p class=""p1""><span class=""s2"">(a) </span><span class=""s1"">在您未拒绝接受</span><span class=""s2"">cookies</span><span class=""s1"">的情况下，本应用会在您的计算机上设定或取用</span><span class=""s2"">cookies</span><span class=""s1"">，以便您能登录或使用依赖于</span><span class=""s2"">cookies</span><span class=""s1"">的本应用平台服务或功能。本应用使用</span><span class=""s2"">cookies</span><span class=""s1"">可为您提供更加周到的个性化服务，包括推广服务。</span></p>
<p class=""p1""><span class=""s2"">(b) </span><span class=""s1"">您有权选择接受或拒绝接受</span><span class=""s2"">cookies</span><span class=""s1"">。您可以通过修改浏览器设置的方式拒绝接受</span><span class=""s2"">cookies</span><span class=""s1"">。但如果您选择拒绝接受</span><span class=""s2"">cookies</span><span class=""s1"">，则您可能无法登录或使用依赖于</span><span class=""s2"">cookies</span><span class=""s1"">的本应用网络服务或功能。</span></p>
<p class=""p1""><span class=""s2"">(c) </span><span class=""s1"">通过本应用所设</span><span class=""s2"">cookies</span><span class=""s1"">所取得的有关信息，将适用本政策。</span></p>
<ul class=""ul1"">
  <li class=""li2""><span class=""s3""></span><span class=""s1"">信息安全</span></li>
</ul>
<p class=""p1""><span class=""s2"">(a) </span><span class=""s1"">本应用帐号均有安全保护功能，请妥善保管您的用户名及密码信息。本应用将通过对用户密码进行加密等安全措施确保您的信息不丢失，不被滥用和变造。尽管有前述安全措施，但同时也请您注意在信息网络上不存在</span><span class=""s2"">“</span><span class=""s1"">完善的安全措施</span><span class=""s2"">”</span><span class=""s1"">。</span></p>
<p class=""p1""><span class=""s2"">(b) </span><span class=""s1"">在使用本应用网络服务进行网上交易时，您不可避免的要向交易对方或潜在的交易对</span></p>
<p class=""p1""><span class=""s2"">7.</span><span class=""s1"">本隐私政策的更改</span></p>
<p class=""p1""><span class=""s2"">(a)</span><span class=""s1"">如果决定更改隐私政策，我们会在本政策中及我们认为适当的位置发布这些更改，以便您了解我们如何收集、使用您的个人信息，哪些人可以访问这些信息，以及在什么情况下我们会透露这些信息。</span></p>
<p class=""p1""><span class=""s1"">方披露自己的个人信息，如联络方式或者邮政地址。请您妥善保护自己的个人信息，仅在必要的情形下向他人提供。如您发现自己的个人信息泄密，尤其是本应用用户名及密码发生泄露，请您立即联络本应用客服，以便本应用采取相应措施。</span></p>
</body>
</html>";
        public Privacy()
        {
            // InitializeComponent must run first because it creates the webView control from XAML.
            // If setHtml ran before it, webView would still be null.
            InitializeComponent();

            setHtml();
        }

        /// <summary>
        /// Wraps the raw markup in an HtmlWebViewSource, so the WebView renders the string directly
        /// instead of loading a URL.
        /// </summary>
        private void setHtml() {
            // 设置 HTML 内容
            var htmlSource = new HtmlWebViewSource();
            // No BaseUrl is set. Only the inline markup is rendered.
            htmlSource.Html = htmlContent;

            // 将 HTML 源分配给 WebView 控件
            webView.Source = htmlSource;
        }

        private void btn_reject_Clicked(object sender, System.EventArgs e) {
            // agree(false) writes the config file before the exit. File.WriteAllText is
            // synchronous, so the data is on disk before the process ends.
            agree(false);
            // Ends the whole process with exit code 0. No other page is shown after a rejection.
            System.Environment.Exit(0);
        }

        private void btn_accept_Clicked(object sender, System.EventArgs e) {
            // Saves the choice first, so the file already holds IsFirstLoad = false when the popup
            // starts to close.
            agree(true);
            // Closes this popup with animation. The returned task is not awaited, so the handler
            // returns before the close finishes.
            PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// The flag is true for accept and false for reject. Every other field of DefaultConfigData
        /// is written exactly as it currently stands in memory.
        /// </summary>
        private void agree(bool flag) {
            // The file sits in the per-user local application data folder under a fixed name. Each
            // call targets the same path.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "defaultConfig.data");
            // The stored value is the inverse of the choice. Accepting (flag true) stores
            // IsFirstLoad = false, and rejecting (flag false) stores IsFirstLoad = true.
            CommonData.DefaultConfigData.IsFirstLoad = !flag;
            // The language is set to CN_HANS on both paths, overwriting any value already held in
            // the shared object.
            CommonData.DefaultConfigData.DefaultLanguage = EnumLanguage.CN_HANS;
            // The whole shared object is serialized, so changes made elsewhere to
            // CommonData.DefaultConfigData are persisted here too.
            string json = JsonConvert.SerializeObject(CommonData.DefaultConfigData);
            // WriteAllText creates the file or replaces its contents. An I/O failure throws out of
            // the click handler, because nothing here catches it.
            File.WriteAllText(file, json);
        }
    }
}
