using System;
using System.Data.Common;
using System.Reflection;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Repository;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.Controller.Facade;
using DradeLin.Runtime.Cybelor.DataAccess;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.Tests
{
    /// <summary>
    /// Runs what DradeLinFacade runs after its licence check (which always refuses), with the
    /// facade's own members: the tests begin behind the check.
    /// </summary>
    internal static class BehindLicenceCheck
    {
        /// <summary>DradeLinFacade.Generate after the check; returns the run's common data.</summary>
        public static CommonRuntimeData Generate(InputData inputData)
        {
            var common = new CommonRuntimeData(inputData);
            var facade = new DradeLinFacade(common);
            ListPluginFactoryContainer container = null;
            var manager = new RuntimeTransactionManager(common, true);
            try
            {
                manager.Begin(DbConnectKind.Repository);
                common.RepositoryData = RepositoryLoaderFactory.GetLoader(true).Load(inputData.ReportId, RuntimeExecuteType.PrintReport, manager.GetRepositoryTransaction());
                Call(facade, "SetPrintInfo", manager);
                container = ListPluginFactoryContainer.GetInstance(common);
                if ((bool)Call(facade, "IsSync"))
                {
                    if ((bool)Call(facade, "IsWebAsync"))
                    {
                        var connect = manager.IsOuterRepositoryTransaction() ? null : manager.GetRepositoryTransaction();
                        facade.RegistListOutputData(connect, null, true, true);
                        if (connect != null)
                        {
                            manager.Commit(DbConnectKind.Repository);
                            manager.Dispose(DbConnectKind.Repository);
                            manager.Begin(DbConnectKind.Repository);
                        }
                    }
                    manager.Begin(DbConnectKind.Data);
                    facade.GenerateSync(manager, container);
                    manager.Commit(DbConnectKind.All);
                }
                else
                {
                    Call(facade, "GenerateASync", manager, container);
                }
            }
            catch (Exception e)
            {
                Call(facade, "DoErrorProcess", manager, container, e, e is DbException || e.InnerException is DbException);
                throw;
            }
            finally
            {
                manager.Dispose();
            }
            return common;
        }

        /// <summary>DradeLinFacade.ExecuteQuery after the check; returns the run's common data.</summary>
        public static CommonRuntimeData ExecuteQuery(InputData inputData, bool cache)
        {
            var common = new CommonRuntimeData(inputData);
            RuntimeTransactionManager manager = null;
            try
            {
                manager = new RuntimeTransactionManager(common, true);
                manager.Begin(DbConnectKind.Repository);
                common.RepositoryData = RepositoryLoaderFactory.GetLoader(true).Load(inputData.QueryIdList, RuntimeExecuteType.PrintQuery, manager.GetRepositoryTransaction());
                manager.Begin(DbConnectKind.Data);
                common.QueryTranscationManager = manager;
                new DataAccessor(common, manager, cache).Read();
                if (cache)
                {
                    manager.Commit(DbConnectKind.All);
                }
            }
            catch (Exception)
            {
                manager.Rollback(DbConnectKind.All);
                throw;
            }
            finally
            {
                if (cache)
                {
                    manager.Dispose();
                }
            }
            return common;
        }

        private static object Call(DradeLinFacade facade, string name, params object[] args)
        {
            try
            {
                return typeof(DradeLinFacade).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(facade, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
