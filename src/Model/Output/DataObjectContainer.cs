/*
 * Holds the data objects gathered for a run in two maps, one keyed by data source ID and one keyed
 * by DataInfo for the main data. DataInfoList keeps the main keys in insertion order.
 * SortDataObjects reorders that list, and HasNext and Next walk it with a cursor that starts at
 * zero and is never reset, so sorting belongs before iteration. Disposal closes each held object
 * once, even when it sits in both maps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Util.Db;
using DradeLin.Runtime.Cybelor.Dao;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// 取得データコンテナクラスです。
    /// </summary>
    public class DataObjectContainer : BaseDisposable
    {
        #region private

        /// <summary> データIDで管理しているデータオブジェクト </summary>
        private Dictionary<string, DataObject> DataObjectDic;

        /// <summary>データ情報とデータIDで管理しているデータオブジェクト</summary>
        private Dictionary<DataInfo, DataObject> MainDataDic;

        /// <summary>現在行位置</summary>
        private int currentIndex;

        #endregion private

        #region public
        /// <summary>
        /// データ情報リスト
        /// </summary>
        public List<DataInfo> DataInfoList { get; set; }

        #endregion public

        #region constructor

        /// <summary>
        /// データIDで探すデータオブジェクト、データ情報とデータIDで探すデータオブジェクトと行位置を初期化します。
        /// </summary>
        public DataObjectContainer()
        {
            DataObjectDic = new Dictionary<string, DataObject>();
            MainDataDic = new Dictionary<DataInfo, DataObject>();
            DataInfoList = new List<DataInfo>();
        }

        #region public

        #region DataObjectDic

        /// <summary>
        /// データコンテナに対象のオブジェクト追加します。
        /// </summary>
        /// <param name="dataSourceId">データID</param>
        /// <param name="dataObj">データオブジェクト</param>
        public void AddDataObject(string dataSourceId, DataObject dataObj)
        {
            // A duplicate ID is ignored and the first object is kept, whereas the DataInfo
            // overload throws on a duplicate key.
            if (!DataObjectDic.ContainsKey(dataSourceId))
            {
                DataObjectDic.Add(dataSourceId, dataObj);
            }
        }

        /// <summary>
        /// データコンテナから対象のオブジェクトを取得します
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <returns>データオブジェクト</returns>
        public DataObject GetDataObject(string dataSourceId)
        {
            // Throws KeyNotFoundException when the ID was never added; Exists can be checked
            // first.
            return DataObjectDic[dataSourceId];
        }

        /// <summary>
        /// データコンテナから対象のオブジェクトのリストを取得します
        /// </summary>
        /// <returns>データオブジェクトリスト</returns>
        public List<DataObject> GetDataObjectList()
        {
            return DataObjectDic.Select(r => r.Value).ToList();
        }
        #endregion DataObjectDic

        #region MainDataDic

        /// <summary>
        /// データ情報とデータIDで管理しているマスタのデータオブジェクトを登録します。
        /// </summary>
        /// <param name="dataInfo">データ情報</param>
        /// <param name="dataObj">マスタデータオブジェクト</param>
        public void AddDataObject(DataInfo dataInfo, DataObject dataObj)
        {
            MainDataDic.Add(dataInfo, dataObj);
            DataInfoList.Add(dataInfo);
        }

        /// <summary>
        /// データ情報で検索して、見つかったマスタのデータオブジェクトを返します。
        /// </summary>
        /// <param name="dataInfo">データ情報</param>
        /// <returns>マスタデータオブジェクト</returns>
        public DataObject GetDataObject(DataInfo dataInfo)
        {
            return MainDataDic[dataInfo];
        }

        /// <summary>
        /// データオブジェクトを並び替えます。
        /// </summary>
        public void SortDataObjects()
        {
            // Entries without a ReportEvent sort last, and because OrderBy is stable, equal sort
            // orders keep their insertion order.
            DataInfoList = DataInfoList.OrderBy(di => di.ReportEvent != null ? di.ReportEvent.SortOrder : Int32.MaxValue).ToList();
        }

        /// <summary>
        /// データオブジェクト取得を制御するメソッドです。
        /// <para>アプリケーションから呼出すメソッドではありません。</para>
        /// </summary>
        public bool HasNext()
        {
            return DataInfoList.Count > currentIndex;
        }

        /// <summary>
        /// データオブジェクト取得を制御するメソッドです。
        /// <para>アプリケーションから呼出すメソッドではありません。</para>
        /// </summary>
        /// <returns>データオブジェクト</returns>		
        public DataObject Next()
        {
            // The cursor moves past this entry before the lookup, so each entry is returned once
            // per container.
            DataInfo dataInfo = DataInfoList[currentIndex++];
            DataObject dataObj = MainDataDic[dataInfo];
            // A cached object whose records have all been read is rewound to row index -1 before
            // it is handed out again.
            if (dataObj.CacheFlg && dataObj.IsCacheAllReadRecord)
            {
                dataObj.CurrentRowIndex = -1;
            }
            // The object is tagged with the DataInfo it was reached through.
            dataObj.DataInfo = dataInfo;

            return dataObj;
        }

        /// <summary>
        /// マスタデータオブジェクトリストを取得します。
        /// </summary>
        /// <returns>マスタデータオブジェクトリスト</returns>	
        public List<DataObject> GetMainDataObjectList()
        {
            List<DataObject> dataObjList = new List<DataObject>();
            foreach (DataInfo dataInfo in DataInfoList)
            {
                dataObjList.Add(MainDataDic[dataInfo]);
            }

            return dataObjList;
        }
        #endregion MainDataDic

        /// <summary>
        ///  データ情報を調査します。
        /// </summary>
        /// <param name="dataSourceId">データSＩＤ</param>
        /// <returns>存在するかどうか</returns>
        public bool Exists(string dataSourceId)
        {
            return DataObjectDic.ContainsKey(dataSourceId);
        }

        /// <summary>
        ///  キャッシュ検索データ情報を取得します。
        /// </summary>
        /// <param name="dataSourceId">データSＩＤ</param>
        /// <returns>キャッシュ検索データ情報	</returns>		
        public DataObject GetCacheMaindData(string dataSourceId)
        {
            // Returns the first cached main object with this data source ID, or null when none is
            // cached.
            return MainDataDic.Values.FirstOrDefault(r => r.DataSourceId == dataSourceId && r.CacheFlg);
        }

        /// <summary>
        /// リソースの解放のメソッド実装します
        /// </summary>
        protected override void ManagedDispose()
        {
            foreach (DataObject dataObj in MainDataDic.Values)
            {
                dataObj.Close();
            }
            // Objects that are in both maps were already closed by the first loop, so each one is
            // closed only once.
            foreach (DataObject dataObj in DataObjectDic.Values)
            {
                if (!MainDataDic.ContainsValue(dataObj))
                {
                    dataObj.Close();
                }
            }
        }
        #endregion public

        #endregion constructor
    }
}
