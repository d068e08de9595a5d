using BitrateTool.Model;
using Microsoft.Win32;
using Newtonsoft.Json;
using Peak.Can.Bitrate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static BitrateTool.Mapper.BitrateMapper;

namespace BitrateTool.Helpers
{
    /// <summary>
    /// Helperclass which contains several methods to ensure easier use of some complex features of classes and functions provided by the framework
    /// </summary>
    public static class FileHelper
    {

        #region Parameters

        /// <summary>
        /// The dialog filter shown as "TextFiles" lists only .json files.
        /// </summary>
        private const string DEFAULT_TEXT_FILE = "TextFiles|*.json";
        private const string DEFAULT_FILE_EXT = ".json";

        /// <summary>
        /// A function used to create a new unique file name by adding a counter to the already existing file name
        /// </summary>
        private static Func<string, int, string> GetNewFileName = (a, b) => a + "(" + b + ")";

        #endregion

        #region Public Helper Methods

        /// <summary>
        /// Returns a string representation of the amount of bits per second adjusted to the size of the given bits per second value
        /// </summary>
        /// <param name="bitsPerSecond">The amount of bits per second</param>
        /// <returns>A string representation of the amount of bits per second adjusted to the size of the given bits per second value</returns>
        public static string GetTemplateBitrateString(int bitsPerSecond)
        {
            // Integer division truncates: 500000 gives "500kbit", 1500000 gives "1Mbit" and 83333
            // gives "83kbit". Negative values fall into the "bit" branch.
            if (bitsPerSecond < 1000)
            {
                return bitsPerSecond.ToString() + "bit";
            }
            if (bitsPerSecond < 1000000)
            {
                return (bitsPerSecond / 1000).ToString() + "kbit";
            }

            return (bitsPerSecond / 1000000).ToString() + "Mbit";
        }

        /// <summary>
        /// Returns a formatted string that can be used as filename
        /// </summary>
        /// <param name="bitrateSeeker">The <see cref="BitrateSeekerFD"/> to be used</param>
        /// <returns>The filename</returns>
        public static string GetTemplateNameCanFD(BitrateSeekerFD bitrateSeeker)
        {
            // Gives names such as "CANFD_500kbit_2Mbit", which are later checked for uniqueness in
            // the results folder.
            var templateArbitrationBitrate = GetTemplateBitrateString(bitrateSeeker.TargetedArbitrationBitsPerSecond);
            var templateDataBitrate = GetTemplateBitrateString(bitrateSeeker.TargetedDataBitsPerSecond);

            return $"CANFD_{templateArbitrationBitrate}_{templateDataBitrate}";
        }

        /// <summary>
        /// Returns a formatted string that can be used as filename
        /// </summary>
        /// <param name="bitrateSeeker">The <see cref="BitrateSeeker"/> to be used</param>
        /// <returns>The filename</returns>
        public static string GetTemplateNameCan(BitrateSeeker bitrateSeeker)
        {
            string identifier = "CAN";
            // SJA1000 mode gets its own prefix, so "SJA1000_125kbit" and "CAN_125kbit" never
            // collide.
            if (bitrateSeeker.Mode.Equals(BitrateType.SJA1000))
            {
                identifier = "SJA1000";
            }

            var templateBitrate = GetTemplateBitrateString(bitrateSeeker.TargetedBitsPerSecond);
            
            return $"{identifier}_{templateBitrate}";
        }

        /// <summary>
        /// Returns a string that contains a valid JSON representation of the results stored in the given <see cref="BitrateSeekerFD"/>
        /// </summary>
        /// <param name="bitrateSeekerFD">The <see cref="BitrateSeekerFD"/> storing the results that should be parsed</param>
        /// <returns>A JSON representation of the results stored in the given <see cref="BitrateSeekerFD"/>/></returns>
        public static string GetCanFDJSONFile(BitrateSeekerFD bitrateSeekerFD)
        {
            List<CanFDBitrateDto> lastResults = new List<CanFDBitrateDto>();

            // Each result maps both phases through the same single-bitrate mapper, so an
            // SJA1000-only field like BTR0BTR1 appears only when the phase type is SJA1000.
            foreach (CanFDBitrate item in bitrateSeekerFD.LastResults)
            {
                SingleBitrateDto arbitrationBitrate = SingleBitrateDtoMapper(item.ArbitrationBitrate);
                SingleBitrateDto dataBitrate = SingleBitrateDtoMapper(item.DataBitrate);
                
                CanFDBitrateDto canFDBitrateDto = new CanFDBitrateDto(arbitrationBitrate, dataBitrate)
                {
                    Frequency = item.Frequency,
                    IsValid = item.IsValid,
                };
                
                lastResults.Add(canFDBitrateDto);
            }
            
            
            // The settings are mapped first and the results attached afterwards, because the DTO
            // mapper leaves LastResults unset.
            var bitrateSeekerFDDto = BitrateSeekerFDDtoMapper(bitrateSeekerFD);          
            bitrateSeekerFDDto.LastResults = lastResults;
            
            return JsonConvert.SerializeObject(bitrateSeekerFDDto);
        }

        /// <summary>
        /// Returns a string that contains a valid JSON representation of the results stored in the given <see cref="BitrateSeeker"/>
        /// </summary>
        /// <param name="bitrateSeeker">The <see cref="BitrateSeeker"/> storing the results that should be parsed</param>
        /// <returns>A JSON representation of the results stored in the given <see cref="BitrateSeeker"/>/></returns>
        public static string GetCanJSONFile(BitrateSeeker bitrateSeeker)
        {
            List<SingleBitrateDto> lastResults = new List<SingleBitrateDto>();
            
            foreach (SingleBitrate item in bitrateSeeker.LastResults)
            {
                SingleBitrateDto singleBitrateDto = SingleBitrateDtoMapper(item);
                
                lastResults.Add(singleBitrateDto);
            }
            
            // Same order as the FD variant: map the settings, then attach the result list.
            var bitrateSeekerDto = BitrateSeekerDtoMapper(bitrateSeeker);          
            bitrateSeekerDto.LastResults = lastResults;
            
            return JsonConvert.SerializeObject(bitrateSeekerDto);
        }

        /// <summary>
        /// Returns a new configured <see cref="SaveFileDialog"/>
        /// </summary>
        /// <param name="fileName">Contains the fileName that should be used</param>
        /// <returns>A new configured <see cref="SaveFileDialog"/></returns>
        public static SaveFileDialog GetFileDialog(string fileName)
        {
            // The suggested name is made unique before the dialog opens. OverwritePrompt still
            // covers a name the user types in.
            fileName = CheckFileName(fileName);
            
            return new SaveFileDialog
            {
                Filter = DEFAULT_TEXT_FILE,
                DefaultExt = DEFAULT_FILE_EXT,
                OverwritePrompt = true,
                FileName = fileName,
                InitialDirectory = GetInitialDirectoryPath()
            };
        }

        /// <summary>
        /// Checks, if a file with the given name already exists. If so, a new unique filename will be generated.
        /// </summary>
        /// <param name="fileName">Contains the filename that should be checked</param>
        /// <returns>A filename that does not exist yet</returns>
        private static string CheckFileName(string fileName)
        {
            // The name is compared without its extension, so "CAN_500kbit.json" blocks
            // "CAN_500kbit" even though the dialog adds the extension itself.
            if (DoesNameExist(fileName))
            {
                fileName = GetAvailableFileName(fileName);
            }
            
            return fileName;
        }

        /// <summary>
        /// Checks, if a file with fileName exists
        /// </summary>
        /// <param name="fileName">Contains the filename that should be checked</param>
        /// <returns>Flag, if the given file already exists</returns>
        public static bool DoesNameExist(string fileName)
        {
            // Equals is ordinal and case-sensitive, while Windows file names are not, so names
            // that differ only in case pass as distinct.
            foreach (string item in GetSavedFiles())
                if (Path.GetFileNameWithoutExtension(item).Equals(fileName))
                    return true;

            return false;
        }

        /// <summary>
        /// Creates a new unique name for the given filename by the use of a counter. 
        /// </summary>
        /// <param name="filename">Contains the filename that should be checked </param>
        /// <returns>A new unique name for the filename</returns>
        private static string GetAvailableFileName(string filename)
        {
            string s;
            int counter = 1;
            
            // The counter starts at 1 and rises until a free name is found, for example "(1)",
            // then "(2)". Each check rescans the folder.
            do
            {
                s = GetNewFileName(filename, counter);
                counter++;
            } while (DoesNameExist(s));
            
            return s;
        }

        /// <summary>
        /// Gets the path that should be used as default path for new files
        /// </summary>
        /// <returns>The default path for new files</returns>
        private static string GetInitialDirectoryPath()
        {
            string basePath = BasePath();

            // The folder is created here so that the dialog's InitialDirectory exists on first
            // use.
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            return basePath;
        }

        /// <summary>
        /// Writes the results stored in a given <see cref="BitrateSeeker"/> as CAN-JSON file 
        /// </summary>
        /// <param name="bitrateSeeker">The <see cref="BitrateSeeker"/> containing the results that should be written to a file</param>
        /// <param name="filePath">The path where the the file should be saved</param>
        public static void SaveCanFile(BitrateSeeker bitrateSeeker, string filePath)
        {
            string s = GetCanJSONFile(bitrateSeeker);
            // WriteAllText overwrites any existing file at the path without asking.
            File.WriteAllText(filePath, s);
        }

        /// <summary>
        /// Writes the results stored in a given <see cref="BitrateSeekerFD"/> as CAN-FD-JSON file
        /// </summary>
        /// <param name="bitrateSeekerFD">The <see cref="BitrateSeekerFD"/> containing the results that should be written to a file</param>
        /// <param name="fileName">The full path including filename where the file should be saved</param>
        public static void SaveCanFDFile(BitrateSeekerFD bitrateSeekerFD, string fileName)
        {
            string jsonText = GetCanFDJSONFile(bitrateSeekerFD);
            File.WriteAllText(fileName, jsonText);
        }

        /// <summary>
        /// Gets all saved files from the base path (only includes the filenames without the paths)
        /// </summary>
        /// <returns>A string-array containing all filenames</returns>
        private static string[] GetSavedFiles()
        {
            string basePath = BasePath();
            
            if (!Directory.Exists(basePath))
            {
                // A missing folder counts as no saved files rather than an error; it is only
                // created by GetInitialDirectoryPath.
                return new string[0];
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(basePath);
            
            return directoryInfo.GetFiles().Select(o => o.Name).ToArray();
        }

        /// <summary>
        /// Gets the path that should be used as base-path to save new files
        /// </summary>
        /// <returns>The base-path to save new files</returns>
        private static string BasePath()
        {
            // The Personal special folder is the user's Documents folder, so results go under
            // "Documents\Results".
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Results");
        }
        
        #endregion

    }
}
