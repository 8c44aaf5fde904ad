/*
 * Declares a page with an id, a name and an image, plus easy, expert and sidebar views.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages
{
    public interface PageInterface
    {
        String getID();

        String getName();

        ImageSource getImage();

        UserControl getEasyPage();
        UserControl getExpertPage();
        UserControl getSidebar();
    }
}
