/*
 * Smoke test that showing MainForm runs its Load handler. The map control field gets set, Save
 * starts disabled, and the static mainForm points at this form.
 */
using System.Windows.Forms;
using Xunit;

namespace 非建筑物阴影剔除.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormOpensAndLoadRuns()
        {
            TestHelper.NewWorkDir();
            MainForm form = TestHelper.StartForm();
            // Load 运行后才有 m_mapControl，保存菜单在没有文档时不可用
            Assert.NotNull(TestHelper.Field<object>(form, "m_mapControl"));
            Assert.False(TestHelper.Field<ToolStripMenuItem>(form, "menuSaveDoc").Enabled);
            Assert.Same(form, MainForm.mainForm);
            form.Close();
        }
    }
}
