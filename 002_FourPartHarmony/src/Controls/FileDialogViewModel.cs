/*
 * Backs a file dialog that lists the saved files and picks one to open or to save under. Its
 * commands close the dialog only after checks: Ok needs a non-blank SelectedFile and, when saving
 * over an existing file, a confirmed overwrite. Cancel clears SelectedFile first, so a dialog that
 * closes with no selection was cancelled.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FphBase.Utilities;

namespace FourPartHarmony.Controls;

public partial class FileDialogViewModel(FileDialog dialog) : ObservableObject
{
    [ObservableProperty]
    private string? acceptText;

    [ObservableProperty]
    private List<string>? files = FphFiles.GetFiles();

    [ObservableProperty]
    private bool save;

    [ObservableProperty]
    private string? selectedFile;

    [RelayCommand]
    public void Cancel()
    {
        SelectedFile = null;
        dialog.Close();
    }

    [RelayCommand]
    public async Task DeleteFile(string filename)
    {
        if (await DisplayAlert.Alert(
            "Delete",
            "Are you sure you want to delete " + filename + "?",
            "Delete",
            "Cancel"))
        {
            await FphFiles.DeleteFile(filename);
            // Re-reads the list after the delete so the view drops the removed name.
            Files = FphFiles.GetFiles();

            if (SelectedFile == filename)
            {
                SelectedFile = null;
            }
        }
    }

    [RelayCommand]
    public async Task Ok()
    {
        if (Save)
        {
            if (string.IsNullOrWhiteSpace(SelectedFile))
            {
                Alert.Show("Select a file or enter a file name.");
                return;
            }

            bool exists = FphFiles.Exists(SelectedFile);
            if (exists)
            {
                // The flag is inverted here: it stays true only when the user declines, which
                // makes the next check return without closing.
                exists = !await DisplayAlert.Alert(
                    "Overwrite",
                    "Are you sure you want to overwrite " + SelectedFile + "?",
                    "Overwrite",
                    "Cancel");
            }

            if (exists)
            {
                return;
            }

            dialog.Close();
        }
        else
        {
            if (string.IsNullOrWhiteSpace(SelectedFile))
            {
                Alert.Show("Select some file.");
                return;
            }

            dialog.Close();
        }
    }
}
