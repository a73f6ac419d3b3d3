-- Demo rows that the README's start command loads beside db/schema.sql: one outpatient visit of the
-- internal medicine department 0301, its templates, keyword buttons and input dictionaries.
INSERT INTO dept_dict VALUES ('0301','内科');
INSERT INTO staff_dict VALUES ('U01','张医生','0301',2),('U02','李医生','0301',1),('U03','王主任','0301',9),('U04','赵医生','0302',1);
INSERT INTO pat_master_index VALUES ('P001','','北京','汉族','1985-05-20','13800000000');
INSERT INTO pat_visit (patient_id,visit_id,marital_status,occupation,admission_date_time,mailing_address,charge_type,dept_discharge_from)
  VALUES ('P001',1,'已婚','17',localtimestamp(0),'北京市海淀区','医保','0301');
INSERT INTO emr_dict_detail VALUES ('OCCUPATION','17','职员');
INSERT INTO pat_diagnosis (patient_id,visit_id,diagnosis_type,diagnosis_type_name,diagnosis_no,diagnosis_sub_no,diagnosis_desc)
  VALUES ('P001',1,'1','门诊诊断',1,0,'急性上呼吸道感染');
INSERT INTO outp_presc VALUES ('P001',1,1,'阿莫西林胶囊','0.25g×24粒','口服 每次0.5g 每日3次'),('P001',1,2,'布洛芬缓释胶囊','0.3g×20粒','口服 每次0.3g 必要时');

-- the outpatient catalog entry and its templates: the department's and the shared "99" ones
INSERT INTO emr_catalog_dict (catalog_code,catalog_name) VALUES ('AN','门诊病历');
INSERT INTO emr_catalog_by_module (application,parent_code,catalog_code,show_order) VALUES ('门诊医生站','0','AN',1);
INSERT INTO mr_templet_index (mr_class,mr_code,mr_name,templet_file_name,access_path,dept_code,mr_attr,visibled,file_flag) VALUES
  ('AN','AN030101','内科门诊',null,null,'0301','1',1,3),
  ('AN','AN03010101','内科初诊','nkcz.txt','an','0301','1',1,3),
  ('AN','AN03010102','内科复诊','nkfz.txt','an','0301','1',1,3),
  ('AN','AN9901','门诊通用病历','mzty.txt','an','*','1',1,3);

-- keyword buttons: a knowledge class
INSERT INTO emr_dept_repository_class VALUES ('K1','常用查体');
INSERT INTO emr_dept_repository VALUES ('K1','呼吸系统',1,0,''),('K1','正常',2,1,'双肺呼吸音清，未闻及干湿啰音。'),
  ('K1','心脏',3,0,''),('K1','正常',4,3,'心率齐，各瓣膜听诊区未闻及杂音。');

-- keywords: a template file, and input dictionary entries of each mr_attr
INSERT INTO mr_item_index (mr_class,mr_code,mr_name,templet_file_name,access_path,mr_attr,dept_code,visibled) VALUES
  ('KW','KW01','一般情况','ybqk.txt','kw','1','*',1),
  ('B02','B0201','咽部检查','ybjc.txt','kw','2','*',1),('B02','B0202','扁桃体检查','btt.txt','kw','2','*',1);
INSERT INTO emr_pad_input_dict VALUES ('B01','既往史','0',null,null),('B02','专科检查','1',null,null),
  ('B03','职业','A','OCCU','dict'),('B04','血型','B','emr_dict','');
INSERT INTO mr_item_tree VALUES ('B01','B0101','高血压','*'),('B01','B0102','糖尿病','*'),('B01','B0103','冠心病','*');
INSERT INTO emr_dict VALUES ('OCCU','01','教师'),('OCCU','02','职员'),('OCCU','03','工人'),('BLOOD','A','A型'),('BLOOD','O','O型');
