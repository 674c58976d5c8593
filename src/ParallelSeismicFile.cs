/*
 * Loads, edits and saves a multi-channel borehole record file made of a 40-byte version header, an
 * 80-byte table holding six 32-bit block offsets, and four-byte-marked blocks: project parameters,
 * experiment parameters, section flags, sampled traces and an optional analysis block with trend
 * lines. OpenFile parses these blocks into SectionDataCollection objects, one per channel, and
 * DoFinishOpenFile then derives velocities, judge entries, amplitude ratios and shift layers from
 * them. Editing methods work on the trace at SelectedIndex in every section. WriteToFile
 * serialises the same state back, and SaveFile, SaveAs and RestoreAll decide where in the file it
 * lands and whether a hidden .bk backup exists.
 */
using Aspose.Cells;
using Microsoft.Win32;
using SOLVEZA;
using SOLVEZA.Control.Tool;
using SOLVEZA.Control.Utility;
using SOLVEZA.Model;
using SOLVEZA.Model.Attribute;
using SOLVEZA.Model.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;

namespace SOLVEZA
{
	[ShowPointsNum(ShowPointsNumTypes.Extraction, 1024)]
	public class ParallelSeismicFile : INotifyPropertyChanged
	{
		/// <summary>
		/// Size of the scratch buffer used for every block read or written, so any single record,
		/// including a trace of 4 bytes per sample plus its fixed header, must fit in 40000 bytes.
		/// </summary>
		private const int _maxbufferlen = 40000;

		/// <summary>
		/// Localized names of the trend line types, filled only by UpdateTrendTypeLanguage;
		/// TrendTypeStr returns null until that has run.
		/// </summary>
		private static string[] _trendTypeLst;

		/// <summary>
		/// Fallback returned by get_MaxVp when neither the trend line velocities nor the judge list
		/// give a positive value.
		/// </summary>
		private const float MAXVELOCITY = 6000f;

		/// <summary>
		/// Byte sizes used by the reader and writer: [0] is the project parameter block, [1] the
		/// experiment parameter block, [3] the fixed part of each trace record before its samples,
		/// and [4] each trend line record.
		/// </summary>
		private int[] _fixsegments = new int[6]
		{
			678,
			197,
			8,
			90,
			84,
			0
		};

		/// <summary>
		/// Shared scratch buffer; it exists only between AllocateBuffer and FreeBuffer inside one
		/// open or save call, so other methods must not use it.
		/// </summary>
		private byte[] _buffers;

		private string _filepath = "";

		private FileVersion _versionInfo;

		private ProjectParamerter _proParameter;

		private ExperimentParameter _experimentPara;

		private List<SectionDataCollection> _sectionlst;

		private JudgeDataCollection _judgelst;

		private AnalyzedTrendLine _trendLines;

		private AnalyzedParameters _analyzedParameters;

		/// <summary>
		/// True only after a full successful parse in OpenFile; SaveFile and CalculateVMax do
		/// nothing while it is false.
		/// </summary>
		private bool _isOpen;

		/// <summary>
		/// Index of the depth row that single-node operations act on; Clear resets it to 0 and the
		/// row is addressed in every section at once.
		/// </summary>
		private int _selectedIndex = -1;

		private ShiftLayerCollection _objShiftLayers;

		private bool _bDepthChanged;

		/// <summary>
		/// Reset to -1 at the end of every successful open.
		/// </summary>
		private int _nCallFirstIndex = -1;

		/// <summary>
		/// False while the file still has its blocks straight after the 120-byte header; once a
		/// save has appended a new copy of the blocks at the end, it is true and later saves
		/// overwrite that copy in place.
		/// </summary>
		private bool _hasAdditionalResultData;

		public event PropertyChangedEventHandler PropertyChanged;

		public static string[] TrendTypeStr => _trendTypeLst;

		public FileVersion VersionInfo => _versionInfo;

		public ProjectParamerter ProParameter
		{
			get
			{
				return _proParameter;
			}
			set
			{
				_proParameter = value;
			}
		}

		public ExperimentParameter ExperimentPara => _experimentPara;

		public List<SectionDataCollection> SectionLst
		{
			get
			{
				return _sectionlst;
			}
			set
			{
				_sectionlst = null;
			}
		}

		public JudgeDataCollection JudgeLst
		{
			get
			{
				return _judgelst;
			}
			set
			{
				_judgelst = value;
			}
		}

		public AnalyzedTrendLine TrendLines
		{
			get
			{
				return _trendLines;
			}
			set
			{
				_trendLines = value;
			}
		}

		public AnalyzedParameters AnalyzedPara
		{
			get
			{
				return _analyzedParameters;
			}
			set
			{
				_analyzedParameters = value;
			}
		}

		public bool IsOpen
		{
			get
			{
				return _isOpen;
			}
			set
			{
				if (_isOpen != value)
				{
					_isOpen = value;
					// Only a real change raises the notification, so bound views are not refreshed
					// when the same state is set again.
					OnPropertyChanged("IsOpen");
				}
			}
		}

		public string FilePath
		{
			get
			{
				return _filepath;
			}
			set
			{
				_filepath = value;
			}
		}

		/// <summary>
		/// Reads the flag stored in the experiment parameters, which SaveFile sets to true and
		/// SaveAs(string) sets to false before writing.
		/// </summary>
		public bool IsAnalysized
		{
			get
			{
				if (_experimentPara == null)
				{
					return false;
				}
				return _experimentPara.IsAnalysized;
			}
		}

		public int ProfileCount
		{
			get
			{
				if (_sectionlst == null)
				{
					return 0;
				}
				return _sectionlst.Count;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				if (_selectedIndex != value)
				{
					_selectedIndex = value;
				}
			}
		}

		public int TriggerI
		{
			get
			{
				if (_experimentPara == null)
				{
					return -1;
				}
				return _experimentPara.TriggerChnn;
			}
		}

		public int SampleDeepCount
		{
			get;
			set;
		}

		/// <summary>
		/// Direction code 1 is treated as top to bottom; every other value, and a missing parameter
		/// object, counts as bottom to top.
		/// </summary>
		public bool IsUpToDown
		{
			get
			{
				if (_experimentPara == null)
				{
					return false;
				}
				if (_experimentPara.ShiftDirection != 1)
				{
					return false;
				}
				return true;
			}
		}

		public int JudgeCount
		{
			get;
			set;
		}

		/// <summary>
		/// True only when there is at least one trend line and at least one of them is a pile body
		/// or bearing layer line; defect lines alone do not count.
		/// </summary>
		public bool HasTrendLine
		{
			get
			{
				if (_trendLines == null || _trendLines.TrendLineCount == 0)
				{
					return false;
				}
				if (!_trendLines.HasPileLine && !_trendLines.HasBearingLayLine)
				{
					return false;
				}
				return true;
			}
		}

		public bool IsOpenForExport
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the text before the last backslash, e.g. "C:\\data\\pile.PST" gives "C:\\data";
		/// a path without a backslash gives null.
		/// </summary>
		public string CurrentFileDir
		{
			get
			{
				if (string.IsNullOrEmpty(_filepath))
				{
					return null;
				}
				int num = _filepath.LastIndexOf('\\');
				if (num == -1)
				{
					return null;
				}
				return _filepath.Substring(0, num);
			}
		}

		public ShiftLayerCollection ShiftLayers
		{
			get
			{
				return _objShiftLayers;
			}
			set
			{
				if ((object)_objShiftLayers != (object)value)
				{
					_objShiftLayers = value;
				}
			}
		}

		public bool DepthChanged
		{
			get
			{
				return _bDepthChanged;
			}
			set
			{
				_bDepthChanged = value;
			}
		}

		public int CallFirstIndex
		{
			get
			{
				return _nCallFirstIndex;
			}
			set
			{
				_nCallFirstIndex = value;
			}
		}

		public ParallelSeismicFile()
		{
			Init();
		}

		/// <summary>
		/// Shows an open dialog whose filter depends on fileType (0 raw files, 1 result files,
		/// anything else both) and passes the chosen path to OpenFile(string) only if its extension
		/// is one of the two, compared case-insensitively.
		/// </summary>
		public bool OpenFile(int fileType = 2)
		{
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Title = "打开文件";
			if (fileType == 0)
			{
				openFileDialog.Filter = "原始文件|*.PST";
				openFileDialog.DefaultExt = "PST";
			}
			else if (fileType == 1)
			{
				openFileDialog.Filter = "结果文件|*.PSD";
				openFileDialog.DefaultExt = "PSD";
			}
			else
			{
				openFileDialog.Filter = "原始文件|*.PST|结果文件|*.PSD";
				openFileDialog.DefaultExt = "PST";
			}
			openFileDialog.FileName = string.Empty;
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = false;
			openFileDialog.Multiselect = false;
			openFileDialog.InitialDirectory = App.PSTConfig.LastOpenPath;
			bool? flag = openFileDialog.ShowDialog();
			// The dialog returns a nullable bool; only an explicit true continues, so a cancelled
			// or closed dialog returns false.
			if (flag.GetValueOrDefault() == true && flag.HasValue)
			{
				string text = openFileDialog.FileName.TrimEnd('\r');
				int num = text.LastIndexOf('.');
				if (num > 0)
				{
					string strA = text.Substring(num + 1, text.Length - num - 1);
					if (string.Compare(strA, "PST", true) == 0 || string.Compare(strA, "PSD", true) == 0)
					{
						App.PSTConfig.LastOpenPath = ShareElement.GetFileDirectory(text);
						return OpenFile(text);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Parses the whole file into this object by following the six offsets in the segment
		/// table, checking a four-byte marker at each block, and throws on the first mismatch so
		/// the catch shows the message and the method returns false. NoWait skips starting the wait
		/// indicator. The derived values and shift layers are rebuilt only after a complete parse.
		/// </summary>
		public bool OpenFile(string _path, bool NoWait = false)
		{
			if (!File.Exists(_path))
			{
				return false;
			}
			int[] array = null;
			FileStream fileStream = null;
			bool flag = false;
			if (!NoWait)
			{
				CustomWait.Start();
			}
			long num = 0L;
			long length = 0L;
			try
			{
				// ValidTest fails once Close has nulled the member objects, so a closed instance
				// cannot be reopened.
				if (!ValidTest())
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				// Clears earlier data first, so a failed open leaves the object empty and closed
				// rather than holding the previous file, which a later save would overwrite.
				Clear(destroy: false);
				IsOpen = false;
				// The constructor throws instead of returning null, so the null check below never
				// fires; open failures reach the catch as exceptions.
				fileStream = new FileStream(_path, FileMode.Open, FileAccess.Read);
				if (fileStream == null)
				{
					throw new Exception();
				}
				AllocateBuffer();
				// The first 40 bytes are the version header, which later parameter parsers receive
				// as VersionString to choose their layout.
				fileStream.Read(_buffers, 0, 40);
				if (!_versionInfo.ParseFileVersion(_buffers, 40))
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				array = new int[6];
				ShareElement.memset(_buffers, 0, 80);
				// Only the first 24 bytes of the 80-byte table carry data: six little-endian
				// 32-bit offsets, copied straight into the int array.
				fileStream.Read(_buffers, 0, 24);
				Buffer.BlockCopy(_buffers, 0, array, 0, 24);
				// Offset [0] points at the project parameter block, which starts with a four-byte
				// marker followed by _fixsegments[0] bytes.
				fileStream.Seek(array[0], SeekOrigin.Begin);
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				if (_buffers[0] != 71 || _buffers[1] != 67 || _buffers[2] != 88 || _buffers[3] != 88)
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				ShareElement.memset(_buffers, 0, _fixsegments[0]);
				fileStream.Read(_buffers, 0, _fixsegments[0]);
				if (!_proParameter.Initialized(_buffers, _versionInfo.VersionString))
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				// Offset [1] points at the experiment parameter block; its values (sample length,
				// interval, shift depth, trigger channel) drive how every later block is read.
				fileStream.Seek(array[1], SeekOrigin.Begin);
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				if (_buffers[0] != 83 || _buffers[1] != 89 || _buffers[2] != 67 || _buffers[3] != 83)
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				ShareElement.memset(_buffers, 0, _fixsegments[1]);
				fileStream.Read(_buffers, 0, _fixsegments[1]);
				if (!_experimentPara.Initialized(_buffers, _versionInfo.VersionString))
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				// Trend lines get the depth range, shift step converted from millimetres to metres
				// (e.g. 50 becomes 0.05) and sampling layout before any trend line record is
				// loaded.
				_trendLines.SetPara(get_MinDepth(), get_MaxDepth(), (double)_experimentPara.ShiftDepth * 1.0 / 1000.0, _experimentPara.SampleLength, _experimentPara.SampleInterval);
				// Offset [2] points at the section block: a marker, a section count, a record
				// length, then one record per section whose first byte is the section flag.
				fileStream.Seek(array[2], SeekOrigin.Begin);
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				if (_buffers[0] != 84 || _buffers[1] != 68 || _buffers[2] != 67 || _buffers[3] != 83)
				{
					throw new MyFileException(PSTException.OPENFILE_FAIL);
				}
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				int num2 = BitConverter.ToInt32(_buffers, 0);
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				int num3 = BitConverter.ToInt32(_buffers, 0);
				for (int i = 0; i < num2; i++)
				{
					ShareElement.memset(_buffers, 0, num3);
					fileStream.Read(_buffers, 0, num3);
					_sectionlst.Add(new SectionDataCollection((char)_buffers[0]));
				}
				// Offset [3] points at the trace block; its marker is read but not checked, then
				// come the number of depth rows per section and the record length.
				fileStream.Seek(array[3], SeekOrigin.Begin);
				ShareElement.memset(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				fileStream.Read(_buffers, 0, 4);
				SampleDeepCount = BitConverter.ToInt32(_buffers, 0);
				fileStream.Read(_buffers, 0, 4);
				num3 = BitConverter.ToInt32(_buffers, 0);
				// Minimum record length needed to hold the fixed header and SampleLength floats;
				// e.g. a fixed part of 90 and 1024 samples needs 4186 bytes, and shorter records
				// skip all trace loading.
				int num4 = _fixsegments[3] + _experimentPara.SampleLength * 4;
				if (SampleDeepCount > 0 && num3 >= num4)
				{
					// Reads SampleDeepCount records for each section; a short read means the file
					// ends early and stops the loop, keeping what was loaded.
					for (int j = 0; j < SampleDeepCount * num2; j++)
					{
						ShareElement.memset(_buffers, 0, num3);
						if (fileStream.Read(_buffers, 0, num3) != num3)
						{
							break;
						}
						DataElement dataElement = new DataElement(_buffers, _experimentPara.SampleInterval, _experimentPara.SampleLength);
						// The spectrum is computed only for valid traces and only when the file is
						// not opened for export.
						if (!dataElement.IsInvalid() && !IsOpenForExport)
						{
							dataElement.myComplexFFT(App.DisplaySetting.SpectrumReIndex);
						}
						for (int k = 0; k < num2; k++)
						{
							// Each trace is routed by its depth flag to the section with the same
							// flag; a trace with no matching flag is dropped.
							if (dataElement.DeepFlag == _sectionlst[k].SectionFlag)
							{
								if (k == _experimentPara.TriggerChnn)
								{
									dataElement.IsTrigger = true;
								}
								else
								{
									dataElement.IsTrigger = false;
								}
								_sectionlst[k].AddDataElement(dataElement, _experimentPara.ShiftDirection);
								break;
							}
						}
					}
				}
				bool hasAnalysisSegment = false;
				// The analysis block is optional: it is read only when offset [4] lies after the
				// trace block and starts with its own marker.
				if (array[4] > array[3])
				{
					fileStream.Seek(array[4], SeekOrigin.Begin);
					ShareElement.memset(_buffers, 0, 4);
					fileStream.Read(_buffers, 0, 4);
					if (_buffers[0] == 70 && _buffers[1] == 88 && _buffers[2] == 88 && _buffers[3] == 88)
					{
						hasAnalysisSegment = true;
						ShareElement.memset(_buffers, 0, 256);
						fileStream.Read(_buffers, 0, 256);
						// The description is stored as 256 bytes of UTF-16 text padded with zero
						// characters, which are trimmed here.
						_experimentPara.Description = Encoding.Unicode.GetString(_buffers, 0, 256).TrimEnd('\0');
						ShareElement.memset(_buffers, 0, 100);
						fileStream.Read(_buffers, 0, 100);
						_analyzedParameters.Initialized(_buffers, _versionInfo.VersionString);
						int num5 = 0;
						ShareElement.memset(_buffers, 0, 4);
						fileStream.Read(_buffers, 0, 4);
						num5 = BitConverter.ToInt32(_buffers, 0);
						if (num5 > 0)
						{
							ShareElement.memset(_buffers, 0, 4);
							fileStream.Read(_buffers, 0, 4);
							num3 = BitConverter.ToInt32(_buffers, 0);
							for (int l = 0; l < num5; l++)
							{
								ShareElement.memset(_buffers, 0, num3);
								fileStream.Read(_buffers, 0, num3);
								TrendLineData value = new TrendLineData(_buffers, num3);
								_trendLines.PushBack(value);
							}
							// Trend lines are sorted once after all records are pushed.
							_trendLines.Sort();
						}
					}
				}
				IsOpen = true;
				_filepath = _path;
				flag = true;
				// A file whose first block sits right after the 120-byte header (40 version bytes
				// plus the 80-byte table) still has its original layout; any other offset means a
				// save has appended blocks.
				_hasAdditionalResultData = (120 != array[0]);
				// The derived data is built only after all blocks have loaded, and shift layers
				// last because they need the final depth rows.
				DoFinishOpenFile(hasAnalysisSegment);
				CalculateShiftLayer();
			}
			catch (Exception ex)
			{
				myMessageBox.Show(ex.Message);
			}
			// Runs after both success and failure, so the stream is always closed and the buffer
			// released.
			if (fileStream != null)
			{
				num = fileStream.Position;
				length = fileStream.Length;
				fileStream.Close();
			}
			array = null;
			FreeBuffer();
			// When the parse stopped before the end of the file, the read end position is handed
			// to myFileHandler.SaveSpecialLength.
			if (flag && num < length - 1)
			{
				myFileHandler.SaveSpecialLength(_filepath, num);
			}
			return flag;
		}

		/// <summary>
		/// Writes the current state into the opened file. On the first save the original file is
		/// copied to a hidden .bk backup and the new blocks are appended after the old content; on
		/// later saves the appended blocks are overwritten starting at offset [0] of the table.
		/// </summary>
		public bool SaveFile()
		{
			if (!_isOpen)
			{
				return false;
			}
			if (string.IsNullOrEmpty(_filepath) || !File.Exists(_filepath))
			{
				myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.SaveFile.Nonexistence"));
				return false;
			}
			if (!_hasAdditionalResultData)
			{
				string backUpPath = GetBackUpPath();
				if (!File.Exists(backUpPath))
				{
					// The backup is made only once, so it keeps the content from before the first
					// save.
					File.Copy(_filepath, backUpPath);
					File.SetAttributes(backUpPath, FileAttributes.Hidden);
				}
			}
			bool result = true;
			int[] segments = null;
			try
			{
				FileStream fileStream = new FileStream(_filepath, FileMode.Open, FileAccess.ReadWrite);
				if (fileStream == null)
				{
					throw new MyFileException();
				}
				AllocateBuffer();
				segments = new int[6];
				// The version header is rewritten first, which leaves the stream at offset 40,
				// where the table starts.
				_versionInfo.GetVersionBytes(ref _buffers, 40);
				fileStream.Write(_buffers, 0, 40);
				if (!_hasAdditionalResultData)
				{
					fileStream.Seek(0L, SeekOrigin.End);
				}
				else
				{
					ShareElement.memset(_buffers, 0, 80);
					// Reads the existing table so the blocks are rewritten from the position of
					// the first appended block.
					fileStream.Read(_buffers, 0, 80);
					Buffer.BlockCopy(_buffers, 0, segments, 0, 24);
					fileStream.Seek(segments[0], SeekOrigin.Begin);
				}
				// Files written by this method are marked as analysed; SaveAs(string) marks them
				// as not analysed.
				_experimentPara.IsAnalysized = true;
				WriteToFile(fileStream, segments);
				long position = fileStream.Position;
				fileStream.Close();
				long length = new FileInfo(_filepath).Length;
				// If the new data ends before the old end of file, that end position is passed to
				// myFileHandler.SaveSpecialLength.
				if (position < length - 1)
				{
					myFileHandler.SaveSpecialLength(_filepath, position);
				}
				// From here on, saves overwrite the appended blocks instead of appending again.
				_hasAdditionalResultData = true;
			}
			catch (Exception ex)
			{
				myMessageBox.Show(ex.Message);
				result = false;
			}
			FreeBuffer();
			segments = null;
			return result;
		}

		/// <summary>
		/// Asks for a target path; choosing the current path is a normal save, while any other path
		/// writes a new file and makes it the current one.
		/// </summary>
		public bool SaveAs()
		{
			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
			saveFileDialog.Filter = "旁孔文件(*.PST,*.pst)|*.PST;*.pst";
			saveFileDialog.FileName = _filepath;
			saveFileDialog.DefaultExt = "PST";
			saveFileDialog.InitialDirectory = App.PSTConfig.LastOpenPath;
			bool? flag = saveFileDialog.ShowDialog();
			if (flag.GetValueOrDefault() == true && flag.HasValue)
			{
				string text = saveFileDialog.FileName;
				App.PSTConfig.LastOpenPath = ShareElement.GetFileDirectory(text);
				if (text.CompareTo(_filepath) == 0)
				{
					return SaveFile();
				}
				if (SaveAs(text))
				{
					_filepath = text;
					// A file written by SaveAs(string) has its blocks right after the header, so
					// it is treated as never having had results appended.
					_hasAdditionalResultData = false;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates a new file laid out as a 40-byte version header, an 80-byte table left as zeros
		/// and filled by WriteToFile, then the blocks. An existing file at the path is deleted
		/// first.
		/// </summary>
		public bool SaveAs(string saveAsPath)
		{
			if (string.IsNullOrEmpty(saveAsPath))
			{
				return false;
			}
			if (File.Exists(saveAsPath))
			{
				File.Delete(saveAsPath);
			}
			bool result = true;
			int[] segments = null;
			try
			{
				FileStream fileStream = new FileStream(saveAsPath, FileMode.Create, FileAccess.Write);
				if (fileStream == null)
				{
					throw new Exception();
				}
				AllocateBuffer();
				segments = new int[6];
				_versionInfo.GetVersionBytes(ref _buffers, 40);
				fileStream.Write(_buffers, 0, 40);
				ShareElement.memset(_buffers, 0, 80);
				fileStream.Write(_buffers, 0, 80);
				ExperimentPara.IsAnalysized = false;
				WriteToFile(fileStream, segments);
				fileStream.Close();
			}
			catch (Exception)
			{
				myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.SaveFile.Exception"));
				result = false;
			}
			FreeBuffer();
			segments = null;
			return result;
		}

		/// <summary>
		/// Writes the project, experiment, section, trace and optional analysis blocks at the
		/// current stream position, records each block start in _segments, then rewrites the
		/// 80-byte table at offset 40. Block layouts match what OpenFile reads back.
		/// </summary>
		private void WriteToFile(FileStream fs, int[] _segments)
		{
			ShareElement.memset(_buffers, 0, 4);
			// Offsets are stored as 32-bit values, so a block starting beyond the Int32 range
			// makes Convert.ToInt32 throw.
			_segments[0] = Convert.ToInt32(fs.Position);
			_buffers[0] = 71;
			_buffers[1] = 67;
			_buffers[2] = 88;
			_buffers[3] = 88;
			fs.Write(_buffers, 0, 4);
			ShareElement.memset(_buffers, 0, _fixsegments[0]);
			_proParameter.GetBytes(ref _buffers);
			fs.Write(_buffers, 0, _fixsegments[0]);
			ShareElement.memset(_buffers, 0, 4);
			_segments[1] = Convert.ToInt32(fs.Position);
			_buffers[0] = 83;
			_buffers[1] = 89;
			_buffers[2] = 67;
			_buffers[3] = 83;
			fs.Write(_buffers, 0, 4);
			ShareElement.memset(_buffers, 0, _fixsegments[1]);
			_experimentPara.GetBytes(ref _buffers);
			fs.Write(_buffers, 0, _fixsegments[1]);
			ShareElement.memset(_buffers, 0, 4);
			_segments[2] = Convert.ToInt32(fs.Position);
			_buffers[0] = 84;
			_buffers[1] = 68;
			_buffers[2] = 67;
			_buffers[3] = 83;
			fs.Write(_buffers, 0, 4);
			ShareElement.memset(_buffers, 0, 8);
			int num = ProfileCount;
			// Every section record is 65 bytes with the flag in its first byte and the rest zero.
			int num2 = 65;
			MyBitConvert.Int32InBytes(num, _buffers, 0);
			MyBitConvert.Int32InBytes(num2, _buffers, 4);
			fs.Write(_buffers, 0, 8);
			for (int i = 0; i < ProfileCount; i++)
			{
				ShareElement.memset(_buffers, 0, 65);
				_buffers[0] = (byte)_sectionlst[i].SectionFlag;
				fs.Write(_buffers, 0, 65);
			}
			ShareElement.memset(_buffers, 0, 4);
			_segments[3] = Convert.ToInt32(fs.Position);
			_buffers[0] = 83;
			_buffers[1] = 89;
			_buffers[2] = 83;
			_buffers[3] = 74;
			fs.Write(_buffers, 0, 4);
			ShareElement.memset(_buffers, 0, 8);
			// The depth row count written is the largest count of any section, so every section
			// occupies the same number of records.
			int num3 = DeepDataCount();
			MyBitConvert.Int32InBytes(num3, _buffers, 0);
			// Record length is the fixed header plus 4 bytes per sample, the same rule OpenFile
			// checks against.
			num2 = _fixsegments[3] + _experimentPara.SampleLength * 4;
			MyBitConvert.Int32InBytes(num2, _buffers, 4);
			fs.Write(_buffers, 0, 8);
			for (int j = 0; j < ProfileCount; j++)
			{
				for (int k = 0; k < num3; k++)
				{
					ShareElement.memset(_buffers, 0, num2);
					// Sections shorter than the largest are padded with zero-filled records up to
					// the shared count.
					if (k >= _sectionlst[j].DeepCount)
					{
						fs.Write(_buffers, 0, num2);
					}
					else if (!(_sectionlst[j][k] == null))
					{
						_sectionlst[j][k].GetBytes(ref _buffers);
						fs.Write(_buffers, 0, num2);
					}
				}
			}
			// Without trend lines no analysis segment is written, so an offset kept from an earlier
			// save is cleared and no stale lines load on the next open.
			_segments[4] = 0;
			if (_trendLines.TrendLineCount > 0)
			{
				ShareElement.memset(_buffers, 0, 4);
				_segments[4] = Convert.ToInt32(fs.Position);
				_buffers[0] = 70;
				_buffers[1] = 88;
				_buffers[2] = 88;
				_buffers[3] = 88;
				fs.Write(_buffers, 0, 4);
				ShareElement.memset(_buffers, 0, 256);
				// The description is encoded as UTF-16 into the 256-byte field.
				Encoding.Unicode.GetBytes(_experimentPara.Description, 0, _experimentPara.Description.Length, _buffers, 0);
				fs.Write(_buffers, 0, 256);
				_analyzedParameters.GetBytes(ref _buffers);
				fs.Write(_buffers, 0, 100);
				int trendLineCount = _trendLines.TrendLineCount;
				num2 = _fixsegments[4];
				ShareElement.memset(_buffers, 0, 8);
				MyBitConvert.Int32InBytes(trendLineCount, _buffers, 0);
				MyBitConvert.Int32InBytes(num2, _buffers, 4);
				fs.Write(_buffers, 0, 8);
				for (int l = 0; l < trendLineCount; l++)
				{
					ShareElement.memset(_buffers, 0, num2);
					_trendLines[l].GetBytes(ref _buffers, _fixsegments[4]);
					fs.Write(_buffers, 0, _fixsegments[4]);
				}
			}
			long position = fs.Position;
			// The table is written after the blocks because only then are all offsets known.
			fs.Seek(40L, SeekOrigin.Begin);
			ShareElement.memset(_buffers, 0, 80);
			Buffer.BlockCopy(_segments, 0, _buffers, 0, 24);
			fs.Write(_buffers, 0, 80);
			fs.Seek(position, SeekOrigin.Current);
		}

		/// <summary>
		/// Loads a single-node file and copies its traces into the row at SelectedIndex. When
		/// sampling parameters or section counts differ, the user is asked whether to continue.
		/// Afterwards the amplitude maxima and ratios are recomputed.
		/// </summary>
		public bool ReadSingleFile()
		{
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Title = "打开文件";
			openFileDialog.Filter = "RSM旁孔测点文件|*.POT";
			openFileDialog.DefaultExt = "POT";
			openFileDialog.FileName = string.Empty;
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = false;
			openFileDialog.Multiselect = false;
			bool? flag = openFileDialog.ShowDialog();
			if (flag.GetValueOrDefault() == true && flag.HasValue)
			{
				string text = openFileDialog.FileName.TrimEnd('\r');
				int num = text.LastIndexOf('.');
				if (num > 0)
				{
					string strA = text.Substring(num + 1, text.Length - num - 1);
					// This extension check is case-sensitive and accepts only "POT" or "pot".
					if (string.Compare(strA, "POT") == 0 || string.Compare(strA, "pot") == 0)
					{
						SingleNodeFile singleNodeFile = new SingleNodeFile();
						if (singleNodeFile.Open(text))
						{
							if (singleNodeFile.IsSimilarWithCurrent(_experimentPara.SampleInterval, _experimentPara.SampleLength, ProfileCount) || IsContinueAfterDifferent())
							{
								float[] data = null;
								int num2 = 0;
								int num3 = 0;
								// Section 0 is skipped; copying starts at section 1.
								for (int i = 1; i < ProfileCount; i++)
								{
									// Picks the source section: with fewer sections in the node
									// file it uses section 1 of that file, or section 0 if it has
									// only one; with more it uses its last section; with equal
									// counts it uses the same index.
									if (singleNodeFile.ProfileCount < ProfileCount)
									{
										num2 = ((singleNodeFile.ProfileCount != 1) ? 1 : 0);
										num3 = i;
									}
									else if (singleNodeFile.ProfileCount > ProfileCount)
									{
										num2 = singleNodeFile.ProfileCount - 1;
										num3 = i;
									}
									else
									{
										num2 = i;
										num3 = i;
									}
									if (!(singleNodeFile[num2] == null) && !(_sectionlst[num3][_selectedIndex] == null))
									{
										// An invalid target trace is zeroed before the original
										// and processed samples are copied in.
										if (_sectionlst[num3][_selectedIndex].IsInvalid())
										{
											_sectionlst[num3][_selectedIndex].MakeDataZero();
										}
										singleNodeFile[num2].GetOriginData(out data);
										_sectionlst[num3][_selectedIndex].SetOriginData(data, singleNodeFile.SampleDataLen);
										data = null;
										singleNodeFile[num2].GetData(out data);
										_sectionlst[num3][_selectedIndex].SetData(data, singleNodeFile.SampleDataLen);
										data = null;
									}
								}
								singleNodeFile.Close();
								singleNodeFile = null;
								CalculateVMax();
								return true;
							}
							singleNodeFile.Close();
							singleNodeFile = null;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Saves the traces of all sections at SelectedIndex into a single-node file; the suggested
		/// name combines the current directory (or "C:"), BoltNumber and the depth of section 0 at
		/// that row.
		/// </summary>
		public bool SaveCurrentNode()
		{
			if (_selectedIndex < 0 || _selectedIndex >= DeepDataCount())
			{
				return false;
			}
			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
			saveFileDialog.Title = "保存旁孔测点文件";
			saveFileDialog.DefaultExt = "POT";
			saveFileDialog.Filter = "RSM旁孔测点文件(*.POT,*.pot)|*.POT;*.pot";
			saveFileDialog.FileName = $"{((CurrentFileDir == null) ? "C:" : CurrentFileDir)}\\{_proParameter.BoltNumber}-{_sectionlst[0][_selectedIndex].Depth}m.POT";
			saveFileDialog.InitialDirectory = CurrentFileDir;
			saveFileDialog.RestoreDirectory = true;
			bool? flag = saveFileDialog.ShowDialog();
			if (flag.GetValueOrDefault() == true && flag.HasValue)
			{
				SingleNodeFile singleNodeFile = new SingleNodeFile();
				singleNodeFile.VersionStr = _versionInfo.GenerateNewVersion();
				singleNodeFile.ProfileCount = ProfileCount;
				singleNodeFile.SampleInterval = _experimentPara.SampleInterval;
				singleNodeFile.SampleDataLen = _experimentPara.SampleLength;
				singleNodeFile.ProfileFlags = null;
				singleNodeFile.ProfileFlags = new char[ProfileCount];
				for (int i = 0; i < ProfileCount; i++)
				{
					singleNodeFile.ProfileFlags[i] = _sectionlst[i].SectionFlag;
					// Clones are stored so the node file does not share trace objects with this
					// file.
					singleNodeFile.DataEles.Add(_sectionlst[i][_selectedIndex].Clone());
				}
				bool result = singleNodeFile.Save(saveFileDialog.FileName);
				singleNodeFile.Close();
				return result;
			}
			return false;
		}

		/// <summary>
		/// Restores the trace at SelectedIndex in every section where that row exists.
		/// </summary>
		public bool RestoreCur()
		{
			if (_selectedIndex < 0)
			{
				return false;
			}
			for (int i = 0; i < ProfileCount; i++)
			{
				if (_sectionlst[i] != null && _selectedIndex < _sectionlst[i].DeepCount && null != _sectionlst[i][_selectedIndex])
				{
					_sectionlst[i][_selectedIndex].Restore();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the file to its state before any save and reopens it. Without appended results
		/// the file on disk is unchanged and is just reopened; with a backup the backup is copied
		/// back. Otherwise the table is rebuilt for the original layout and the file is rewritten
		/// in compact form.
		/// </summary>
		public bool RestoreAll()
		{
			if (!_isOpen || string.IsNullOrEmpty(_filepath) || !File.Exists(_filepath))
			{
				myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.SaveFile.Nonexistence"));
				return false;
			}
			if (!_hasAdditionalResultData)
			{
				return OpenFile(_filepath);
			}
			string backUpPath = GetBackUpPath();
			if (!string.IsNullOrEmpty(backUpPath) && File.Exists(backUpPath))
			{
				// The backup is copied over the file and its attributes reset to Normal before
				// reopening.
				string filepath = _filepath;
				File.Copy(backUpPath, filepath, true);
				File.SetAttributes(filepath, FileAttributes.Normal);
				return OpenFile(_filepath);
			}
			try
			{
				FileStream fileStream = new FileStream(_filepath, FileMode.Open, FileAccess.ReadWrite);
				if (fileStream == null)
				{
					throw new Exception();
				}
				int[] array = new int[6];
				fileStream.Seek(40L, SeekOrigin.Begin);
				byte[] array2 = new byte[80];
				// The first table entry is the start of the appended blocks, which is also where
				// the original content ends.
				fileStream.Read(array2, 0, 4);
				long num = BitConverter.ToInt32(array2, 0);
				// These offsets follow from the compact layout: 120 is the header size, 802 is 120
				// plus a 4-byte marker and the 678-byte project block, and 1003 is 802 plus a
				// marker and the 197-byte experiment block.
				array[0] = 120;
				array[1] = 802;
				array[2] = 1003;
				// The trace block follows the section block: e.g. with 3 sections, 1003 + 195 + 12
				// = 1210.
				array[3] = array[2] + ProfileCount * 65 + 12;
				long totalSampleDataBytes = getTotalSampleDataBytes();
				// 368 is the analysis block header: a 4-byte marker, 256 description bytes, 100
				// parameter bytes and 8 count bytes; only original content longer than the traces
				// plus this header is taken to contain such a block.
				int num2 = 368;
				if (num > totalSampleDataBytes + array[3] + num2)
				{
					array[4] = (int)(totalSampleDataBytes + array[3]);
				}
				else
				{
					array[4] = 0;
				}
				array[5] = 0;
				fileStream.Seek(40L, SeekOrigin.Begin);
				ShareElement.memset(array2, 0, 80);
				Buffer.BlockCopy(array, 0, array2, 0, 24);
				fileStream.Write(array2, 0, 80);
				fileStream.Close();
				// After reopening with the rebuilt table, the state is written compactly to the
				// backup path and copied over the file, and the backup is then hidden.
				if (OpenFile(_filepath))
				{
					if (SaveAs(backUpPath))
					{
						File.Copy(backUpPath, _filepath, true);
						File.SetAttributes(backUpPath, FileAttributes.Hidden);
					}
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Releases everything; the member objects are nulled, so the instance cannot open another
		/// file afterwards.
		/// </summary>
		public void Close()
		{
			Clear(destroy: true);
		}

		/// <summary>
		/// Returns the largest row count over all sections, e.g. sections with 40, 42 and 41 rows
		/// give 42.
		/// </summary>
		public int DeepDataCount()
		{
			if (_sectionlst == null || _sectionlst.Count == 0)
			{
				return 0;
			}
			int result = 0;
			foreach (SectionDataCollection item in _sectionlst)
			{
				if (item.DataLst != null && result < item.DataLst.Count)
				{
					result = item.DataLst.Count;
				}
			}
			return result;
		}

		/// <summary>
		/// Row count for the full depth range at the nominal step: e.g. max depth 10 m and step 50
		/// give (10 + 0.05) / 0.05 = 201.
		/// </summary>
		public int FullDataCount()
		{
			float num = get_MaxDepth();
			float num2 = get_ShiftDepth() / 1000f;
			return (int)((num + num2) / num2);
		}

		/// <summary>
		/// Returns 100 when nothing is open; otherwise the experiment's total time divided by 1000.
		/// </summary>
		public float get_TotalTime()
		{
			if (!IsOpen || _experimentPara == null)
			{
				return 100f;
			}
			return _experimentPara.TotalTimeLength() / 1000f;
		}

		/// <summary>
		/// 1e6 divided by the sample interval, e.g. an interval of 10 gives 100000, the same value
		/// used when there are no parameters.
		/// </summary>
		public float get_SampleRate()
		{
			if (_experimentPara == null)
			{
				return 100000f;
			}
			return 1E+06f / (float)_experimentPara.SampleInterval;
		}

		public SectionDataCollection GetSpeclSection(int pos_zero)
		{
			if (_sectionlst == null || pos_zero >= _sectionlst.Count || pos_zero < 0)
			{
				return null;
			}
			return _sectionlst[pos_zero];
		}

		public DataElement GetSpeclDataElement(int nSection, int nEle)
		{
			SectionDataCollection speclSection = GetSpeclSection(nSection);
			if (speclSection == null)
			{
				return null;
			}
			List<DataElement> dataLst = speclSection.DataLst;
			if (dataLst == null || nEle >= dataLst.Count || nEle < 0)
			{
				return null;
			}
			return dataLst[nEle];
		}

		/// <summary>
		/// Matches depth with MyMath.Equal instead of ==, so small float differences still find the
		/// row; pos_zero stays -1 when none matches.
		/// </summary>
		public DataElement GetSpeclDeepDataElement(int nSection, float _depth, out int pos_zero)
		{
			pos_zero = -1;
			SectionDataCollection speclSection = GetSpeclSection(nSection);
			if (speclSection == null)
			{
				return null;
			}
			List<DataElement> dataLst = speclSection.DataLst;
			if (dataLst == null || dataLst.Count == 0)
			{
				return null;
			}
			pos_zero = dataLst.FindIndex(0, dataLst.Count, (DataElement k) => MyMath.Equal(_depth, k.Depth));
			if (pos_zero != -1)
			{
				return dataLst[pos_zero];
			}
			return null;
		}

		/// <summary>
		/// Direction 0 stores the deeper value in StartDepth, so the shallow end is EndDepth; any
		/// other direction is the reverse. get_MaxDepth mirrors this.
		/// </summary>
		public float get_MinDepth()
		{
			if (_experimentPara == null)
			{
				return 0f;
			}
			if (_experimentPara.ShiftDirection == 0)
			{
				return _experimentPara.EndDepth;
			}
			return _experimentPara.StartDepth;
		}

		public float get_MaxDepth()
		{
			if (_experimentPara == null)
			{
				return 0f;
			}
			if (_experimentPara.ShiftDirection == 0)
			{
				return _experimentPara.StartDepth;
			}
			return _experimentPara.EndDepth;
		}

		/// <summary>
		/// Sets whichever field holds the deeper end for the current direction. Unless both a pile
		/// and a bearing layer line exist, the preset pile length follows the new depth.
		/// </summary>
		public void set_EndDepth(float fvalue)
		{
			if (_experimentPara.ShiftDirection == 0)
			{
				_experimentPara.StartDepth = fvalue;
			}
			else
			{
				_experimentPara.EndDepth = fvalue;
			}
			if (!_trendLines.HasBearingLayLine || !_trendLines.HasPileLine)
			{
				ExperimentPara.PrePL = fvalue;
			}
		}

		public float get_ShiftDepth()
		{
			if (_experimentPara == null)
			{
				return 50f;
			}
			return _experimentPara.ShiftDepth;
		}

		/// <summary>
		/// With trend lines, the larger of the two fitted velocities is used; otherwise the judge
		/// list maximum. A value of zero or less falls back to 6000.
		/// </summary>
		public float get_MaxVp()
		{
			float num = 0f;
			if (_trendLines != null && _trendLines.TrendLineCount > 0)
			{
				num = Math.Max(_experimentPara.Velocity, _experimentPara.BLVelocity);
			}
			else
			{
				num = _judgelst.get_MaxVp();
			}
			if (!MyMath.LessThanEqual(num, 0f))
			{
				return num;
			}
			return MAXVELOCITY;
		}

		public void DoFFT(int _reindex)
		{
			if (_sectionlst == null || _sectionlst.Count == 0)
			{
				return;
			}
			for (int i = 0; i < _sectionlst.Count; i++)
			{
				_sectionlst[i].DoFFT(_reindex);
			}
		}

		/// <summary>
		/// Filters every section and stores the pass value in the experiment parameters, so it is
		/// saved with the file.
		/// </summary>
		public void DoDigitalFilter(bool _isLowFilter, int _pass)
		{
			if (_sectionlst != null && _sectionlst.Count != 0)
			{
				for (int i = 0; i < _sectionlst.Count; i++)
				{
					_sectionlst[i].FilterAmend(_isLowFilter, _pass);
				}
				if (_isLowFilter)
				{
					_experimentPara.LowFilter = _pass;
				}
				else
				{
					_experimentPara.HighFilter = _pass;
				}
			}
		}

		/// <summary>
		/// Filters only the row at SelectedIndex and skips the trigger channel.
		/// </summary>
		public void DoSingleDigitalFilter(bool isLowPass, int _pass)
		{
			for (int i = 0; i < ProfileCount; i++)
			{
				if (i != TriggerI)
				{
					DataElement speclDataElement = GetSpeclDataElement(i, _selectedIndex);
					if (speclDataElement != null)
					{
						speclDataElement.FilterAmend(isLowPass, _pass);
					}
				}
			}
		}

		/// <summary>
		/// The flag '-' marks a judge entry with no source section and always maps to -1.
		/// </summary>
		public int get_ProfileIndex(char _deepFlag)
		{
			if (_deepFlag == '-')
			{
				return -1;
			}
			if (_sectionlst == null || _sectionlst.Count <= 0)
			{
				return -1;
			}
			for (int i = 0; i < _sectionlst.Count; i++)
			{
				if (_sectionlst[i].SectionFlag == _deepFlag)
				{
					return i;
				}
			}
			return -1;
		}

		public void ReCalcSectionMaxV()
		{
			CalculateVMax();
		}

		public void MoveVertical(MOVEOPERATE _operate)
		{
			int highLightProfileI = App.DisplaySetting.HighLightProfileI;
			// The vertical shift setting is a percentage, e.g. 25 becomes 0.25.
			float verticalCorrection = App.DisplaySetting.VerShiftScale * 1f / 100f;
			DataElement speclDataElement = GetSpeclDataElement(highLightProfileI, SelectedIndex);
			if (speclDataElement != null)
			{
				speclDataElement.DoShiftVertical(_operate, verticalCorrection);
			}
			CalculateVMax();
		}

		public void MoveHorizon(MOVEOPERATE _operate)
		{
			int highLightProfileI = App.DisplaySetting.HighLightProfileI;
			int horizonCorrection = App.DisplaySetting.HorShiftPoint;
			DataElement speclDataElement = GetSpeclDataElement(highLightProfileI, SelectedIndex);
			if (speclDataElement != null)
			{
				speclDataElement.DoShiftHorizon(_operate, horizonCorrection);
			}
			CalculateVMax();
		}

		public void Reverse()
		{
			int highLightProfileI = App.DisplaySetting.HighLightProfileI;
			DataElement speclDataElement = GetSpeclDataElement(highLightProfileI, SelectedIndex);
			if (speclDataElement != null)
			{
				speclDataElement.DoReverse();
			}
		}

		/// <summary>
		/// Without any pile or bearing layer line the result comes from the judge list; otherwise
		/// it is built from the trend line ranges.
		/// </summary>
		public List<DataElement> get_ResultDataLst()
		{
			if (!_trendLines.HasBearingLayLine && !_trendLines.HasPileLine)
			{
				return get_JudgeDataLst();
			}
			return get_TrendencyDataLst();
		}

		/// <summary>
		/// Builds one cloned trace per judge entry, taking row i from the section named by that
		/// entry.
		/// </summary>
		public List<DataElement> get_JudgeDataLst()
		{
			if (_sectionlst == null || _sectionlst.Count == 0)
			{
				return null;
			}
			if (_judgelst == null || _judgelst.Count == 0)
			{
				return null;
			}
			List<DataElement> list = new List<DataElement>();
			for (int i = 0; i < _judgelst.Count; i++)
			{
				// A judgment with no valid source section takes its trace from section 1, or section 0
				// when there is only one.
				int num2 = get_ProfileIndex(_judgelst[i].FromSection);
				if (num2 < 0 || num2 >= ProfileCount)
				{
					num2 = (ProfileCount > 1) ? 1 : 0;
				}
				DataElement dataElement = _sectionlst[num2][i];
				if (dataElement != null)
				{
					list.Add(dataElement.Clone());
				}
			}
			return list;
		}

		/// <summary>
		/// Concatenates cloned rows in depth order: rows above the pile line from the default
		/// section (1, or 0 when there is only one), the pile line range from its own source
		/// section, any gap before the bearing layer from the default section, the bearing layer
		/// range including its end row from its source section, and the remaining rows from the
		/// default section.
		/// </summary>
		public List<DataElement> get_TrendencyDataLst()
		{
			if (ProfileCount == 0)
			{
				return null;
			}
			List<DataElement> list = new List<DataElement>();
			float num = (float)ExperimentPara.ShiftDepth * 1f / 1000f;
			int num2 = (ProfileCount > 1) ? 1 : 0;
			float minDepth = get_MinDepth();
			int startI = 0;
			int endI = _sectionlst[num2].DeepCount;
			TrendLineData pileBodyLine = _trendLines.PileBodyLine;
			TrendLineData bearinglayerLine = _trendLines.BearinglayerLine;
			if (_trendLines.HasPileLine && pileBodyLine != null)
			{
				// When the pile line starts in the first depth step, there is no upper part to
				// add.
				if (!TrendAlgorithm.IsInSameDeepArea(pileBodyLine.StartDepth, minDepth, num))
				{
					endI = _sectionlst[num2].FindIndex(pileBodyLine.StartDepth, num, _objShiftLayers);
					InsertDataToResultLst(num2, startI, endI, list);
					startI = endI;
				}
				num2 = pileBodyLine.ProfileSource;
				endI = _sectionlst[num2].FindIndex(pileBodyLine.EndDepth, num, _objShiftLayers);
				InsertDataToResultLst(num2, startI, endI, list);
				startI = endI;
			}
			if (_trendLines.HasBearingLayLine && bearinglayerLine != null)
			{
				int num3 = _sectionlst[num2].FindIndex(bearinglayerLine.StartDepth, num, _objShiftLayers);
				// A bearing layer starting right where the pile range ended leaves no gap to fill.
				if (num3 != startI)
				{
					endI = num3;
					num2 = ((ProfileCount > 1) ? 1 : 0);
					InsertDataToResultLst(num2, startI, endI, list);
					startI = endI;
				}
				num2 = bearinglayerLine.ProfileSource;
				endI = _sectionlst[num2].FindIndex(bearinglayerLine.EndDepth, num, _objShiftLayers);
				InsertDataToResultLst(num2, startI, endI + 1, list);
				startI = endI;
			}
			if (startI != endI || endI + 1 < _sectionlst[num2].DeepCount)
			{
				num2 = ((ProfileCount > 1) ? 1 : 0);
				endI = _sectionlst[num2].DeepCount;
				InsertDataToResultLst(num2, startI, endI, list);
			}
			return list;
		}

		/// <summary>
		/// Appends clones of rows startI up to but not including endI; an invalid section, a start
		/// of -1 or an empty range adds nothing.
		/// </summary>
		private void InsertDataToResultLst(int profileI, int startI, int endI, List<DataElement> resultLst)
		{
			if (resultLst == null)
			{
				return;
			}
			if (profileI < 0 || profileI >= ProfileCount)
			{
				return;
			}
			if (startI == -1 || endI <= startI)
			{
				return;
			}
			for (int i = startI; i < endI; i++)
			{
				resultLst.Add(_sectionlst[profileI][i].Clone());
			}
		}

		/// <summary>
		/// Recomputes the experiment summary from the trend lines: Velocity and BLVelocity are the
		/// mean slopes of the pile body and bearing layer lines, e.g. pile slopes 3800 and 4000
		/// give 3900. Defect lines build the description, and with no defects the integrity text is
		/// used. Then the preset and corrected pile lengths are set.
		/// </summary>
		public void HandlerTrendLineTypeChanged()
		{
			if (_trendLines == null || _trendLines.TrendLineCount == 0)
			{
				// With no trend lines both velocities and the description are cleared and the pile
				// length reverts to the full depth.
				ExperimentPara.Velocity = 0f;
				ExperimentPara.BLVelocity = 0f;
				ExperimentPara.Description = "";
				ExperimentPara.PrePL = get_MaxDepth();
				ExperimentPara.ModifyPL = ExperimentPara.PrePL;
			}
			else
			{
				ExperimentPara.Description = "";
				string empty = string.Empty;
				int num = 0;
				float num2 = 0f;
				float num3 = 0f;
				float num4 = 0f;
				int num5 = 0;
				int num6 = 0;
				for (int i = 0; i < _trendLines.TrendLineCount; i++)
				{
					if (_trendLines[i].LineType == eTrendLineType.PILEBODY)
					{
						num4 = (float)_trendLines[i].LineSlope;
						num2 += num4;
						num5++;
						continue;
					}
					if (_trendLines[i].LineType == eTrendLineType.DEFECTS)
					{
						empty = TrendLines[i].ToDescriptionString(_trendLines.IsZeroPileLine, get_MinDepth());
						ExperimentPara.Description += empty;
						num++;
						continue;
					}
					if (_trendLines[i].LineType == eTrendLineType.BEARINGLAYER)
					{
						num4 = (float)_trendLines[i].LineSlope;
						num3 += num4;
						num6++;
					}
				}
				if (num == 0)
				{
					ExperimentPara.Description = CLanguageHelper.FromResourceDictionary("Parameter.Integrity");
				}
				if (num5 > 0)
				{
					ExperimentPara.Velocity = num2 / (float)num5;
				}
				else
				{
					ExperimentPara.Velocity = 0f;
				}
				if (num6 > 0)
				{
					ExperimentPara.BLVelocity = num3 / (float)num6;
				}
				else
				{
					ExperimentPara.BLVelocity = 0f;
				}
				// With only one of the two line types, PrePL keeps its current value.
				if (_trendLines.HasPileLine && _trendLines.HasBearingLayLine)
				{
					ExperimentPara.PrePL = _trendLines.PileBodyLine.EndDepth;
				}
				else if (!_trendLines.HasPileLine && !_trendLines.HasBearingLayLine)
				{
					ExperimentPara.PrePL = get_MaxDepth();
				}
				// A zero pile line supplies the corrected length directly; otherwise it is
				// computed from the preset length, hole distance in metres and both velocities.
				if (_trendLines.IsZeroPileLine)
				{
					ExperimentPara.ModifyPL = _trendLines.PileBodyLine.mdEndDepth;
				}
				else
				{
					ExperimentPara.ModifyPL = myAlgorithm.CalculateModifyPL(ExperimentPara.PrePL, (float)ExperimentPara.HoleDistance * 1f / 1000f, ExperimentPara.Velocity, ExperimentPara.BLVelocity);
				}
			}
		}

		/// <summary>
		/// Deletes row SelectedIndex from every section, removes its judge entry once, renumbers
		/// the depths and updates the shift layers. Returns the new selection clamped to the last
		/// row of section 1, or -1 when there are fewer than two sections or the selection is out
		/// of range.
		/// </summary>
		public int DelCurrentDeepNodes(bool IsAutoUpdate)
		{
			if (ProfileCount < 2 || _sectionlst[1] == null)
			{
				return -1;
			}
			int selectedIndex = SelectedIndex;
			int num = DeepDataCount();
			if (selectedIndex < 0 || selectedIndex >= num)
			{
				return -1;
			}
			// Sentinel meaning no depth was found; the depth of the first non-trigger trace at the
			// row is needed to update shift layers.
			float num2 = -999999f;
			bool flag = false;
			for (int i = 0; i < ProfileCount; i++)
			{
				if (i != _experimentPara.TriggerChnn && MyMath.Equal(num2, -999999f))
				{
					DataElement dataElement = _sectionlst[i][SelectedIndex];
					if (dataElement != null)
					{
						num2 = dataElement.Depth;
					}
				}
				selectedIndex = _sectionlst[i].Delete(SelectedIndex);
				if (!flag && i != _experimentPara.TriggerChnn)
				{
					DeleteJudge();
					flag = true;
				}
				_sectionlst[i].AdjustDeepNum(selectedIndex, IsUpToDown);
			}
			// Shift layers are rebuilt from scratch when the incremental update fails or leaves
			// them invalid.
			if (!MyMath.Equal(num2, -999999f) && (!_objShiftLayers.AdjustAfterDeleteNode(num2) || !_objShiftLayers.ValidityCheck()))
			{
				CalculateShiftLayer();
			}
			if (selectedIndex >= _sectionlst[1].DeepCount)
			{
				selectedIndex = _sectionlst[1].DeepCount - 1;
			}
			SelectedIndex = selectedIndex;
			AfterDelOrInsertNode();
			return selectedIndex;
		}

		/// <summary>
		/// Inserts a row next to SelectedIndex in every section, before it if bFront is true, with
		/// step newStep, and adds one judge entry for it. A zero or negative step is rejected, and
		/// so is inserting above the first row when that would give a negative depth, e.g. min
		/// depth 0.5 and step 1.
		/// </summary>
		public bool InsertOneNodes(float newStep, bool bFront)
		{
			if (MyMath.Equal(newStep, 0f) || newStep < 0f)
			{
				return false;
			}
			if (bFront && SelectedIndex == 0 && MyMath.LessThan(get_MinDepth() - newStep, 0f))
			{
				return false;
			}
			int num = SelectedIndex;
			float num2 = -999999f;
			bool flag = false;
			for (int i = 0; i < ProfileCount; i++)
			{
				if (i != _experimentPara.TriggerChnn)
				{
					DataElement dataElement = _sectionlst[i][SelectedIndex];
					if (MyMath.Equal(num2, -999999f) && dataElement != null)
					{
						num2 = dataElement.Depth;
					}
				}
				num = _sectionlst[i].Insert(SelectedIndex, newStep, bFront);
				// Stops at the first section that refuses the insert, leaving sections handled
				// before it already changed.
				if (num == -1)
				{
					return false;
				}
				_sectionlst[i].AdjustDeepNum(SelectedIndex, IsUpToDown);
				if (!flag && i != _experimentPara.TriggerChnn && num != -1)
				{
					_judgelst.Insert(num, new JudgeInfoElement
					{
						Depth = _sectionlst[i][num].Depth,
						FromSection = _sectionlst[i].SectionFlag
					});
					flag = true;
				}
			}
			if (!MyMath.Equal(num2, -999999f) && (!_objShiftLayers.AdjustAfterInsertNode(num2, newStep, bFront) || !_objShiftLayers.ValidityCheck()))
			{
				CalculateShiftLayer();
			}
			SelectedIndex = num;
			AfterDelOrInsertNode();
			return true;
		}

		public void GetDepthList(out float[] depths, out int count)
		{
			depths = null;
			// Depths come from section 1 only; with one section or none, count is 0 and depths
			// stays null.
			count = ((_sectionlst.Count > 1) ? _sectionlst[1].DeepCount : 0);
			if (count == 0)
			{
				return;
			}
			depths = new float[count];
			for (int i = 0; i < count; i++)
			{
				depths[i] = _sectionlst[1][i].Depth;
			}
		}

		/// <summary>
		/// Fits pile body and bearing layer lines from the judged points, using (Tp, Depth) pairs
		/// whose depth lies in each layer's display window. For each layer the section with the
		/// most points becomes the source; a tie goes to the lower index. At least two points per
		/// layer are needed, or a message names the layer lacking data.
		/// </summary>
		public bool DoFitTrendency()
		{
			int num = (_judgelst == null) ? 0 : _judgelst.Count;
			if (num == 0)
			{
				return false;
			}
			int[] array = new int[ProfileCount];
			int[] array2 = new int[ProfileCount];
			for (int i = 0; i < ProfileCount; i++)
			{
				array2[i] = 0;
				array[i] = 0;
			}
			List<Point> list = new List<Point>();
			List<Point> list2 = new List<Point>();
			bool result = false;
			for (int j = 0; j < num; j++)
			{
				if (_judgelst[j].IsJudge)
				{
					int num2 = get_ProfileIndex(_judgelst[j].FromSection);
					if (num2 != -1)
					{
						if (IsInPileBodyLayer(_judgelst[j].Depth))
						{
							array[num2]++;
							list.Add(new Point(_judgelst[j].Tp, _judgelst[j].Depth));
						}
						if (IsInBearingLayer(_judgelst[j].Depth))
						{
							array2[num2]++;
							list2.Add(new Point(_judgelst[j].Tp, _judgelst[j].Depth));
						}
					}
				}
			}
			if (list.Count > 1 && list2.Count > 1)
			{
				int num3 = -1;
				int num4 = -1;
				int num5 = 0;
				int num6 = 0;
				for (int k = 0; k < ProfileCount; k++)
				{
					if (array[k] > num5)
					{
						num5 = array[k];
						num3 = k;
					}
					if (array2[k] > num6)
					{
						num6 = array2[k];
						num4 = k;
					}
				}
				if (_trendLines.DoFitTrendency(list, num3, list2, num4))
				{
					HandlerTrendLineTypeChanged();
					result = true;
				}
			}
			else
			{
				myMessageBox.Show(CLanguageHelper.FromResourceDictionary((list.Count < 2) ? "MessageBox.FitTrendLines.PileBodyDataInsufficient" : "MessageBox.FitTrendLines.BearingStratumDataInsufficient"));
			}
			list2.Clear();
			list2 = null;
			list.Clear();
			list = null;
			array = null;
			array2 = null;
			return result;
		}

		/// <summary>
		/// Splits the depth range into layers of constant step using the row depths of section 1. A
		/// step within 0.0125 of the current one continues the layer. E.g. depths 0, 0.05, 0.10,
		/// 0.20, 0.30 give a layer from 0 to 0.10 with step 0.05 and a layer from 0.10 to 0.30 with
		/// step 0.1.
		/// </summary>
		public void CalculateShiftLayer()
		{
			_objShiftLayers.Clear();
			if (_experimentPara == null || _objShiftLayers == null)
			{
				return;
			}
			float num = Math.Min(_experimentPara.StartDepth, _experimentPara.EndDepth);
			float num2 = Math.Max(_experimentPara.StartDepth, _experimentPara.EndDepth);
			// With at most one row in section 1 there are no steps to measure, so one layer covers
			// the whole range at the nominal step in metres.
			if (_sectionlst.Count <= 1 || _sectionlst[1].DeepCount <= 1)
			{
				_objShiftLayers.Add(new CShiftLayer
				{
					fStartDepth = num,
					fEndDepth = num2,
					fShift = (float)_experimentPara.ShiftDepth * 0.001f
				});
				return;
			}
			float num3 = 0f;
			float num4 = 0.0125f;
			bool flag = true;
			float num5 = 0f;
			float num6 = num;
			float num7 = 0f;
			for (int i = 1; i < _sectionlst[1].DeepCount; i++)
			{
				if (!(_sectionlst[1].DataLst[i] == null) && !(_sectionlst[1].DataLst[i - 1] == null))
				{
					num5 = _sectionlst[1].DataLst[i].Depth - _sectionlst[1].DataLst[i - 1].Depth;
					// Steps of zero or less, such as duplicated depths, are ignored.
					if (!MyMath.LessThanEqual(num5, 0f))
					{
						num7 = _sectionlst[1].DataLst[i - 1].Depth;
						if (!flag && Math.Abs(num3 - num5) < num4)
						{
							continue;
						}
						if (flag)
						{
							num3 = num5;
							flag = false;
							continue;
						}
						_objShiftLayers.Add(new CShiftLayer
						{
							fStartDepth = num6,
							fEndDepth = num7,
							fShift = num3
						});
						num6 = num7;
						num3 = num5;
					}
				}
			}
			// The last layer runs to the final row and takes the last measured step.
			num7 = _sectionlst[1].DataLst[_sectionlst[1].DeepCount - 1].Depth;
			_objShiftLayers.Add(new CShiftLayer
			{
				fStartDepth = num6,
				fEndDepth = num7,
				fShift = num5
			});
		}

		public int getDeepIndex(float fDepth)
		{
			return _objShiftLayers.getDepthPosition(fDepth);
		}

		public int ConvertDepth(float fDepth, out float fCurDepth, out float fCurShift)
		{
			return _objShiftLayers.ConvertFloorDepth(fDepth, out fCurDepth, out fCurShift);
		}

		/// <summary>
		/// Depths outside every layer fall back to the nominal step converted to metres.
		/// </summary>
		public float getCurDepthShift(float fDepth)
		{
			int num = _objShiftLayers.IndexOf(fDepth);
			if (num == -1)
			{
				return (float)ExperimentPara.ShiftDepth * 0.001f;
			}
			return _objShiftLayers[num].fShift;
		}

		/// <summary>
		/// Depth span from 0 or from the min depth to the max depth, plus the last layer's step
		/// when bAddShift is set: e.g. min 1, max 10, step 0.05 and bStartZero false give 9.05.
		/// </summary>
		public float get_TotalDepth(bool bStartZero, bool bAddShift = true)
		{
			float num = bStartZero ? 0f : get_MinDepth();
			float num2 = Math.Abs(get_MaxDepth() - num);
			if (bAddShift && _objShiftLayers != null)
			{
				num2 += _objShiftLayers.getLastShiftDepth();
			}
			return num2;
		}

		public float get_curDepthByIndex(int pos_zero)
		{
			if (_sectionlst == null || ProfileCount <= 0)
			{
				return 0f;
			}
			// Depths are read from section 1, or section 0 when there is only one.
			int num = (ProfileCount > 1) ? 1 : 0;
			if (_sectionlst[num] == null || pos_zero < 0 || pos_zero >= _sectionlst[num].DeepCount)
			{
				return 0f;
			}
			return _sectionlst[num][pos_zero].Depth;
		}

		/// <summary>
		/// True only if every non-trigger section can show its Tp inside the stretched time window.
		/// </summary>
		public bool IsShowAllTpByStretchCompressGrear()
		{
			if (_sectionlst == null || ProfileCount <= 0)
			{
				return true;
			}
			float timeLength = ShowTimeLength();
			for (int i = 0; i < _sectionlst.Count; i++)
			{
				if (i != _experimentPara.TriggerChnn && !_sectionlst[i].CanShowTpByStretchCompressGrear(timeLength))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Number of display points: the sample length scaled by the stretch factor and floored,
		/// e.g. 1024 at 1.5 gives 1536.
		/// </summary>
		public int ShowPointsNum()
		{
			if (!_isOpen)
			{
				return 0;
			}
			if (_experimentPara == null)
			{
				return 0;
			}
			if (_analyzedParameters == null)
			{
				return _experimentPara.SampleLength;
			}
			return (int)Math.Floor((double)(_analyzedParameters.GetStretchScale() * _experimentPara.SampleLength));
		}

		public float ShowTimeLength()
		{
			if (!_isOpen)
			{
				return 0f;
			}
			if (_experimentPara == null)
			{
				return 0f;
			}
			if (_analyzedParameters == null)
			{
				return (float)_experimentPara.TotalTimeLength();
			}
			return _analyzedParameters.GetStretchScale() * (float)_experimentPara.TotalTimeLength();
		}

		public void PacketDrawParameter(int endDepthCount, int totalDepthCount, ref CDrawParameter drawPara)
		{
			drawPara.DelayT = ExperimentPara.DelayTime;
			drawPara.StartDepth = get_MinDepth();
			drawPara.ShiftDepth = get_ShiftDepth();
			drawPara.BegDepthIndex = 0;
			drawPara.EndDepthIndex = endDepthCount;
			drawPara.FullDepthCount = totalDepthCount;
			drawPara.ShowPointsNum = ShowPointsNum();
			drawPara.SampleInterval = ExperimentPara.SampleInterval;
			drawPara.SampleLength = ExperimentPara.SampleLength;
			drawPara.MinimumTime = _analyzedParameters.MinimumTime;
			drawPara.MaximumTime = _analyzedParameters.MaximumTime;
			drawPara.VpMax = get_MaxVp();
		}

		/// <summary>
		/// Fills the static names in type order: pile body, defect, bearing layer; call again after
		/// the language changes.
		/// </summary>
		public static void UpdateTrendTypeLanguage()
		{
			if (_trendTypeLst == null)
			{
				_trendTypeLst = new string[3];
			}
			_trendTypeLst[0] = CLanguageHelper.FromResourceDictionary("Parameter.TrendType.PileBody");
			_trendTypeLst[1] = CLanguageHelper.FromResourceDictionary("Parameter.TrendType.Defect");
			_trendTypeLst[2] = CLanguageHelper.FromResourceDictionary("Parameter.TrendType.BearingStratum");
		}

		public int FirstNoneTriggerProfileIndex()
		{
			if (ProfileCount == 0)
			{
				return -1;
			}
			for (int i = 0; i < ProfileCount; i++)
			{
				if (i != _experimentPara.TriggerChnn)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Both bounds are inclusive and come from the display settings, not from the file.
		/// </summary>
		private bool IsInPileBodyLayer(float _depth)
		{
			if (_depth >= App.DisplaySetting.PBStartDepth)
			{
				return _depth <= App.DisplaySetting.PBEndDepth;
			}
			return false;
		}

		private bool IsInBearingLayer(float _depth)
		{
			if (_depth >= App.DisplaySetting.BLStartDepth)
			{
				return _depth <= App.DisplaySetting.BLEndDepth;
			}
			return false;
		}

		public float ConvertToValidDepth(float fDepth)
		{
			if (_objShiftLayers == null)
			{
				return fDepth;
			}
			return _objShiftLayers.ConvertRoundDepth(fDepth);
		}

		/// <summary>
		/// The member objects are created before Default, which calls into them, and the trend line
		/// events are wired last.
		/// </summary>
		private void Init()
		{
			_proParameter = new ProjectParamerter();
			_experimentPara = new ExperimentParameter();
			_sectionlst = new List<SectionDataCollection>();
			_versionInfo = new FileVersion();
			_judgelst = new JudgeDataCollection();
			_trendLines = new AnalyzedTrendLine();
			_objShiftLayers = new ShiftLayerCollection();
			_analyzedParameters = new AnalyzedParameters();
			Default();
			_isOpen = false;
			IsOpenForExport = false;
			JudgeCount = 0;
			_trendLines.NotifyTrendLineChangedEvent += OnNotifyTrendLineChanged;
			_trendLines.ConvertToValidDepth += ConvertToValidDepth;
		}

		/// <summary>
		/// With destroy false the collections are emptied and parameters reset for the next open;
		/// with destroy true the member objects are released, and only the trend line change
		/// handler is unsubscribed.
		/// </summary>
		private void Clear(bool destroy)
		{
			JudgeCount = 0;
			_selectedIndex = 0;
			FreeSections();
			_judgelst.Clear();
			_trendLines.Clear(destroy);
			_objShiftLayers.Clear();
			if (destroy)
			{
				_trendLines.NotifyTrendLineChangedEvent -= OnNotifyTrendLineChanged;
				_proParameter = null;
				_experimentPara = null;
				_sectionlst = null;
				_versionInfo = null;
				_judgelst = null;
				_trendLines = null;
				_fixsegments = null;
				_objShiftLayers = null;
			}
			else
			{
				Default();
			}
		}

		private bool ValidTest()
		{
			if (_versionInfo == null || _proParameter == null || _experimentPara == null || _sectionlst == null || _judgelst == null || _objShiftLayers == null)
			{
				return false;
			}
			return true;
		}

		private void AllocateBuffer()
		{
			_buffers = new byte[_maxbufferlen];
		}

		private void FreeBuffer()
		{
			_buffers = null;
		}

		private void Default()
		{
			_versionInfo.Default();
			_proParameter.SetDefault();
			_experimentPara.SetDefault();
			_analyzedParameters.SetDefault();
			_hasAdditionalResultData = false;
		}

		private void FreeSections()
		{
			if (_sectionlst.Count != 0)
			{
				for (int i = 0; i < _sectionlst.Count; i++)
				{
					_sectionlst[i].Clear(true);
					_sectionlst[i] = null;
				}
				_sectionlst.Clear();
			}
		}

		/// <summary>
		/// Sorts every section, then for each pair of neighbouring valid rows in non-trigger
		/// sections sets Vp to depth difference over Tp difference divided by 1e6: e.g. depths 1.00
		/// and 1.05 with Tp 100 and 112.5 give 0.05 / 0.0000125 = 4000. Equal Tp gives 0, and the
		/// last row's Vp is left as it was.
		/// </summary>
		private void CalculateVp()
		{
			if (_sectionlst == null)
			{
				return;
			}
			int triggerChnn = _experimentPara.TriggerChnn;
			DataElement dataElement = null;
			DataElement dataElement2 = null;
			int num = DeepDataCount();
			float num2 = 0f;
			for (int i = 0; i < _sectionlst.Count; i++)
			{
				_sectionlst[i].Sort();
				if (i != triggerChnn)
				{
					for (int j = 0; j < num - 1; j++)
					{
						dataElement = GetSpeclDataElement(i, j);
						dataElement2 = GetSpeclDataElement(i, j + 1);
						if (!(dataElement == null) && !dataElement.IsInvalid() && !(dataElement2 == null) && !dataElement2.IsInvalid())
						{
							dataElement.To = 0f;
							num2 = (dataElement2.Tp - dataElement.Tp) / 1E+06f;
							if (num2 != 0f)
							{
								dataElement.Vp = (dataElement2.Depth - dataElement.Depth) / num2;
							}
							else
							{
								dataElement.Vp = 0f;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes each section's amplitude maxima, then for non-trigger sections sets each valid
		/// trace's KByTrigger to its VMax divided by the trigger trace's VMax at the same row. The
		/// section's KbyTrigger takes the largest ratio found so far, or 1 when none. A trigger
		/// channel outside 0 to 3 leaves the ratios unset.
		/// </summary>
		private void CalculateVMax()
		{
			if (_experimentPara == null || !_isOpen)
			{
				return;
			}
			if (_sectionlst == null || _sectionlst.Count <= 0)
			{
				return;
			}
			int triggerChnn = _experimentPara.TriggerChnn;
			float num = 0f;
			float num2 = 0f;
			DataElement dataElement = null;
			DataElement dataElement2 = null;
			for (int i = 0; i < _sectionlst.Count; i++)
			{
				_sectionlst[i].CalculateVMax();
				if (i == triggerChnn)
				{
					_sectionlst[i].KbyTrigger = 1f;
					continue;
				}
				if (triggerChnn < 0 || triggerChnn > 3)
				{
					continue;
				}
				for (int j = 0; j < _sectionlst[i].DeepCount; j++)
				{
					dataElement = GetSpeclDataElement(triggerChnn, j);
					dataElement2 = GetSpeclDataElement(i, j);
					if (dataElement != null && !dataElement.IsInvalid() && dataElement2 != null && !dataElement2.IsInvalid())
					{
						dataElement2.KByTrigger = 1f;
						if (dataElement.VMax != 0f)
						{
							num = dataElement2.VMax / dataElement.VMax;
							dataElement2.KByTrigger = num;
							if (num > num2)
							{
								num2 = num;
							}
						}
					}
				}
				_sectionlst[i].KbyTrigger = ((num2 != 0f) ? num2 : 1f);
			}
		}

		/// <summary>
		/// The order matters: Vp must exist before judge entries copy it, and the analysis
		/// parameters are reset before the trend lines and velocities that depend on them are
		/// corrected.
		/// </summary>
		private void DoFinishOpenFile(bool hasAnalysisSegment)
		{
			CalculateVp();
			GenerateJudgeData();
			CalculateVMax();
			App.CurMaxStretchGrear = _experimentPara.CalculateIdealStretchCompressGrear();
			// Analysis parameters that the file does not hold or that cannot be read for its
			// version are reset, and the time window then covers the whole recording.
			if (!hasAnalysisSegment || !_analyzedParameters.CanReadedDatas(_versionInfo.VersionString))
			{
				_analyzedParameters.SetDefault();
				_analyzedParameters.MaximumTime = _experimentPara.TotalTimeLength();
			}
			_trendLines.DoZeroPileBodyLine();
			CorrectExperimentVp();
			if (_hasAdditionalResultData && _trendLines.HasPileLine && _trendLines.HasBearingLayLine)
			{
				ExperimentPara.ModifyPL = myAlgorithm.CalculateModifyPL(_experimentPara.PrePL, (float)_experimentPara.HoleDistance * 1f / 1000f, _experimentPara.Velocity, _experimentPara.BLVelocity);
			}
			_nCallFirstIndex = -1;
		}

		/// <summary>
		/// Builds the judge list: every row of the default section (1, or 0 when there is only one)
		/// gets an entry, and so does every judged row of any other non-trigger section. An entry
		/// from a valid judged trace carries its Tp, Vp and section flag; other entries get zeros
		/// and '-'.
		/// </summary>
		private void GenerateJudgeData()
		{
			if (_sectionlst == null || ProfileCount == 0)
			{
				return;
			}
			try
			{
				int num = (ProfileCount > 1) ? 1 : 0;
				JudgeCount = 0;
				int sectionFlag = -1;
				float tp = 0f;
				float vp = 0f;
				int triggerChnn = _experimentPara.TriggerChnn;
				for (int i = 0; i < ProfileCount; i++)
				{
					if (i != triggerChnn)
					{
						for (int j = 0; j < _sectionlst[i].DeepCount; j++)
						{
							if (_sectionlst[i][j] == null)
							{
								continue;
							}
							if (!_sectionlst[i][j].IsInvalid() && _sectionlst[i][j].IsJudge == 1)
							{
								tp = _sectionlst[i][j].Tp;
								vp = _sectionlst[i][j].Vp;
								sectionFlag = i;
							}
							else
							{
								tp = 0f;
								vp = 0f;
								sectionFlag = -1;
							}
							if (i == num || _sectionlst[i][j].IsJudge == 1)
							{
								_judgelst.Insert(j, _sectionlst[i][j].Depth, tp, vp, (sectionFlag >= 0 && sectionFlag < ProfileCount) ? _sectionlst[sectionFlag].SectionFlag : '-');
								if (_sectionlst[i][j].IsJudge == 1)
								{
									JudgeCount++;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Applies changed trend lines to the traces: each line's depth range becomes rows of its
		/// source section, swapped if reversed and clamped to the last row. Every non-trigger
		/// section then gets Vpe equal to the slope and Tpe = (depth - B) / slope * 1e6 over those
		/// rows, e.g. depth 5, B 1 and slope 4000 give 1000.
		/// </summary>
		private void OnNotifyTrendLineChanged(int linecount, sTrendLineChanged[] lines)
		{
			if (linecount == 0 || lines == null)
			{
				return;
			}
			float num = get_ShiftDepth() / 1000f;
			for (int i = 0; i < linecount; i++)
			{
				SectionDataCollection speclSection = GetSpeclSection(lines[i].sourceI);
				if (speclSection == null)
				{
					continue;
				}
				int num2 = speclSection.FindIndex(lines[i].startDepth, num, _objShiftLayers);
				int num3 = speclSection.FindIndex(lines[i].endDepth, num, _objShiftLayers);
				if (num2 < 0 || num3 < 0)
				{
					continue;
				}
				if (num3 < num2)
				{
					ShareElement.swap(ref num2, ref num3);
				}
				num3 = ((num3 >= speclSection.DeepCount) ? (speclSection.DeepCount - 1) : num3);
				float lineSlope = (float)lines[i].slope;
				for (int j = 0; j < ProfileCount; j++)
				{
					if (j == TriggerI)
					{
						continue;
					}
					speclSection = GetSpeclSection(j);
					for (int k = num2; k <= num3; k++)
					{
						speclSection[k].Vpe = lineSlope;
						if (!MyMath.Equal(lineSlope, 0f))
						{
							speclSection[k].Tpe = (float)((speclSection[k].Depth - lines[i].B) / (double)lineSlope) * 1E+06f;
						}
						else
						{
							speclSection[k].Tpe = 0f;
						}
					}
				}
			}
		}

		private void DeleteJudge()
		{
			if (SelectedIndex >= 0 && SelectedIndex < _judgelst.Count)
			{
				_judgelst.RemoveAt(SelectedIndex);
			}
		}

		private bool IsContinueAfterDifferent()
		{
			return myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.ReadSingle.ParamerterUnMatch"), CLanguageHelper.FromResourceDictionary("MessageBox.Prompt"), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
		}

		/// <summary>
		/// Velocities of zero or less are replaced with the layer velocities of the trend lines; if
		/// both become positive and both line types exist, the preset pile length moves to the pile
		/// line's end.
		/// </summary>
		private void CorrectExperimentVp()
		{
			if (_trendLines != null && _experimentPara != null)
			{
				bool flag = false;
				if (MyMath.LessThanEqual(_experimentPara.Velocity, 0f))
				{
					_experimentPara.Velocity = _trendLines.GetLayerVelocity(eTrendLineType.PILEBODY);
					flag = true;
				}
				if (MyMath.LessThanEqual(_experimentPara.BLVelocity, 0f))
				{
					_experimentPara.BLVelocity = _trendLines.GetLayerVelocity(eTrendLineType.BEARINGLAYER);
					flag = true;
				}
				if (flag && !MyMath.LessThanEqual(_experimentPara.Velocity, 0f) && !MyMath.LessThanEqual(_experimentPara.BLVelocity, 0f) && _trendLines.HasPileLine && _trendLines.HasBearingLayLine)
				{
					ExperimentPara.PrePL = _trendLines.PileBodyLine.EndDepth;
				}
			}
		}

		/// <summary>
		/// Replaces the extension with ".bk", e.g. "pile.PST" becomes "pile.bk"; returns an empty
		/// string when the file does not exist or has no dot.
		/// </summary>
		private string GetBackUpPath()
		{
			if (string.IsNullOrEmpty(_filepath) || !File.Exists(_filepath))
			{
				return "";
			}
			int num = _filepath.LastIndexOf('.');
			if (num != -1)
			{
				return _filepath.Substring(0, num) + ".bk";
			}
			return "";
		}

		/// <summary>
		/// Size of the trace block: records of the fixed part plus 4 bytes per sample for every row
		/// of every section, plus 12 bytes for its marker, count and length.
		/// </summary>
		private long getTotalSampleDataBytes()
		{
			int num = _fixsegments[3] + _experimentPara.SampleLength * 4;
			return ProfileCount * (SampleDeepCount * num) + 12;
		}

		/// <summary>
		/// After a row is added or removed, recomputes velocities and ratios, then resets the start
		/// and end depths from the first non-trigger section that has a head and tail, keeping
		/// whichever field was deeper before.
		/// </summary>
		private void AfterDelOrInsertNode()
		{
			if (ProfileCount == 0)
			{
				return;
			}
			CalculateVp();
			CalculateVMax();
			for (int i = 0; i < ProfileCount; i++)
			{
				if (i != _experimentPara.TriggerChnn && _sectionlst[i] != null && _sectionlst[i].HeadIndex != -1 && _sectionlst[i].TailIndex != -1)
				{
					float num = _sectionlst[i].HeadDepth;
					float num2 = _sectionlst[i].TailDepth;
					if (_experimentPara.StartDepth > _experimentPara.EndDepth)
					{
						_experimentPara.StartDepth = Math.Max(num, num2);
						_experimentPara.EndDepth = Math.Min(num, num2);
					}
					else
					{
						_experimentPara.EndDepth = Math.Max(num, num2);
						_experimentPara.StartDepth = Math.Min(num, num2);
					}
					break;
				}
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			// The handler is copied first so a subscriber leaving between the check and the call
			// cannot cause a null call.
			PropertyChangedEventHandler propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
